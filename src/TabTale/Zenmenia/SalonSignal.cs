namespace TabTale.Zenmenia
{
    // signal fired when user has clicked on the bacteria
    public class BacteriaCountAddSignal : strange.extensions.signal.impl.Signal
    {
    }

    public class ChangeMaterialColorSignal : strange.extensions.signal.impl.Signal
    {
    }
    public class CloseBactrtiaPanleSignal : strange.extensions.signal.impl.Signal
    {

    }
}
