/*
 * Exposes one shared timer, created once through NLTimeIt.Create with a fixed label.
 */
using Brimeto.Notelib;

internal class TimingRegistry
{
    public static NLTimeIt Timer = NLTimeIt.Create("\x6b404e8d\x5c0.gK20131203 164330.005 : QTN: Querying");
}
