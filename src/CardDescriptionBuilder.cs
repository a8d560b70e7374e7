/*
 * Builds a card's rich-text description. Plain behaviour descriptions are joined with ". ", and
 * each event section starts on a new line with a bold localized title followed by its descriptors.
 * Two flags record whether a delimiter or a line break is owed before the next text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class CardDescriptionBuilder
{
    public class Formatter
    {
        public readonly string Delimiter = ". ";

        public string Bold(string text)
        {
            return string.Format("<b>{0}</b>", text);
        }

        public string Italic(string text)
        {
            return string.Format("<i>{0}</i>", text);
        }
    }

    /// <summary>
    /// mustEndLine means something has been written, so the next event section needs a line break
    /// first. mustAddDelimiter means the last write was text that must be separated from whatever
    /// comes next.
    /// </summary>
    private bool mustEndLine = false;
    private bool mustAddDelimiter = false;

    private readonly StringBuilder stringBuilder = new StringBuilder();
    private readonly Formatter formatter = new Formatter();

    public override string ToString()
    { return stringBuilder.ToString(); }

    public void AppendBehaviour(ICardDescriptor descriptor)
    {
        if (descriptor == null)
        {
            return;
        }

        string behaviour_description = descriptor.GetDescription(formatter);

        if (!string.IsNullOrEmpty(behaviour_description))
        {
            AppendWithDelimiter(behaviour_description);
            mustEndLine = true;
        }
    }

    public void AppendEventBehaviours(CardEventBehaviourType event_type, IEnumerable<ICardDescriptor> behaviours)
    {
        if (behaviours.Count() == 0)
        {
            return;
        }

        if (mustEndLine)
        {
            stringBuilder.AppendLine();
            mustAddDelimiter = false;
        }

        // The key is built from the event name, so Deathrattle gives UCG_HintDeathrattleTitle. The
        // delimiter flag is already false here, so the first descriptor follows the title
        // directly.
        stringBuilder.Append(formatter.Bold(LocalizationManager.GetLocalizedText("UCG_Hint" + event_type.ToString() + "Title")) + " : ");

        foreach (var descriptor in behaviours)
        {
            AppendWithDelimiter(descriptor.GetDescription(formatter));
        }

        mustEndLine = true;
    }

    private void AppendWithDelimiter(string text)
    {
        // An empty text adds nothing, not even a delimiter.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        if (mustAddDelimiter)
        {
            stringBuilder.Append(formatter.Delimiter);
            mustAddDelimiter = false;
        }

        stringBuilder.Append(text);
        mustAddDelimiter = true;
    }

    public string GetDescription()
    {
        return stringBuilder.ToString();
    }
}
