//============================================================================================================================================================================================
// Check a global attribute against a value or another attribute, e.g. "HandCardCount >= 2"
//============================================================================================================================================================================================
public class AttributeCardCondition : CardConditionInterface
{
	public string AttributeName;
	public CardConditionParameters Parameters;

	/// <summary>
	/// AttributeName and Parameters stay null until SetupFromLiteralText returns true.
	/// </summary>
	public AttributeCardCondition(string literal_value) : base (literal_value) {}

	//-----------------------------------------------------------------------------------------------------
	// Set parameters from literal condition
	//-----------------------------------------------------------------------------------------------------
	public override bool SetupFromLiteralText()
	{
		// Splitting on spaces and dropping empty entries lets extra spaces through, so
		// "HandCardCount  >=  2" still gives three words; "HandCardCount>=2" is a single word and
		// fails the count check.
		string[] _splited_text = LiteralCondition.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
		if (_splited_text.Length != 3)
		{
			UnityEngine.Debug.LogError(string.Format("Attribute Condition generation error : {0}", LiteralCondition));
			return false;
		}

		// The operator and value are kept as raw text and are not checked here.
		AttributeName = _splited_text[0];

		Parameters = new CardConditionParameters();
		Parameters.AttributeName = _splited_text[0];
		Parameters.Operator = _splited_text[1];
		Parameters.Value = _splited_text[2];

		return true;
	}
}
