/// <summary>
/// The constants of the power supply memory layout: the true byte, the offsets and indexes in the
/// memory bank, the payload length and the bank number.
/// </summary>
internal static class ConstantProvider
{
    private static readonly int[] Constants = { 1, 2, 0, 4, 3, 6, 5 };

    internal static int cb(int index)
    {
        return Constants[index];
    }
}
