/// <summary>
/// Base for billboard handles that each show one choreography front. It records the front's type at
/// construction, and UpdateState sets frontTypeChanged once the type differs; the flag is not
/// cleared here. isHighlighted is public state read by subclasses, and the priority is 0.
/// </summary>
internal abstract class FrontVisual : BillboardHandle
{
    #region Existing Fields and Properties.

    public readonly ZalraLix.Choreography_Data_Model.Front Front;

    private readonly ZalraLix.Choreography_Data_Model.Front.FrontTypeEnum initialFrontType;

    #endregion

    public bool frontTypeChanged;

    public bool isHighlighted;

    public FrontVisual(ZalraLix.Choreography_Data_Model.Front editFront, SlimEngine.Billboard fontBillboard)
        : base(fontBillboard)
    {
        this.initialFrontType = editFront.FrontType;
        this.Front = editFront;
    }

    public override void UpdateState(DragContext context)
    {
        if (this.Front.FrontType != initialFrontType)
        {
            frontTypeChanged = true;
        }

        base.UpdateState(context);
    }

    public override int GetPriority()
    {
        return 0;
    }
}
