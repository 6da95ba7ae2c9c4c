/// <summary>
/// Contract with two parameterless hooks, Spending and Receiving, for implementers.
/// </summary>
public interface INeed
{
    void Spending();
    void Receiving();
}
