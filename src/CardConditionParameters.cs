/// <summary>
/// One "Attribute Operator Value" triple of a literal condition, e.g. "Hp < HpMax".
/// </summary>
[System.Serializable]
public class CardConditionParameters
{
	public string AttributeName;
	public string Operator;
	public string Value;
}
