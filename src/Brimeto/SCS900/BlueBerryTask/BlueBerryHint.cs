namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A hint handed to a task by the BlueBerryHintManager.
    /// </summary>
    public class BlueBerryHint
    {
        public BlueBerryHint(int hint)
        {
            Hint = hint;
        }

        public int Hint { get; private set; }
    }
}
