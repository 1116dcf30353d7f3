namespace Tizen.TV.FLUX.Component
{
    /// <summary>Letter case the input panel applies.</summary>
    public enum AutoCapitalTypes { NONE, WORD, SENTENCE, ALLCHARACTER }
}
