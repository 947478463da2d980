//nuget IdGenerator
using GZ.IdGenerator;
namespace SolraRix;


public static class IdGenerator2
{
    /// <summary>
    /// Runs once before first use, so NextId always reaches a configured generator.
    /// </summary>
    static IdGenerator2()
    {
        YitIdHelper.SetIdGenerator(new IdGeneratorOptions(1));
    }
    /// <summary>
    /// Delegates to the shared generator registered above.
    /// </summary>
    public static long NextId()
    {
        return YitIdHelper.NextId();
    }
}
