namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Hints that switch the immediate drawing of new shapes on and off.
    /// </summary>
    public enum eReDrawHint
    {
        eReDrawHint_ImmediateDraw,
        eReDrawHint_StopImmediateDraw
    }
}
