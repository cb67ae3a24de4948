namespace Brimeto.Notelib.Units
{
    /// <summary>
    /// The units distances are shown and entered in.
    /// </summary>
    public enum SurveyUnits
    {
        Meters,
        USSurveyFeet,
        InternationalFeet
    }
}
