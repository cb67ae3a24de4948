namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// How often a task is stepped.
    /// </summary>
    public enum BlueBerryTaskFrequency
    {
        Low,
        High
    }
}
