//nuget IdGenerator
using GZ.IdGenerator;
namespace SolraRix;


public static class IdGenerator2
{
    public static long NextId()
    {
        YitIdHelper.SetIdGenerator(new IdGeneratorOptions(1));
        return YitIdHelper.NextId();
    }
}
