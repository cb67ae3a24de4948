namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Hints that switch the immediate drawing of new shapes on and off: the values of the hints a
    /// batch of job changes sends before (1) and after (2) it changes the shapes.
    /// </summary>
    public enum eReDrawHint
    {
        eReDrawHint_ImmediateDraw = 1,
        eReDrawHint_StopImmediateDraw = 2
    }
}
