namespace Brimeto.SCS900.Framework.Workflow
{
    public enum WORKFLOW_TYPE
    {
        INSTRUMENT_ACQUIRE_POINT,
    }
}
