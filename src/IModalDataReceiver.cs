/// <summary>
/// Generic contract for receivers that accept one TData value through SetData.
/// </summary>
public interface IModalDataReceiver<TData>
{
    void SetData(TData data);
}
