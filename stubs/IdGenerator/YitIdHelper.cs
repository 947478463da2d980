// Stand-in for the NuGet package IdGenerator, which is not served here: only the members that
// IdGenerator2 calls. Snowflake-style ids from the milliseconds since 2020-01-01, the worker id and
// a sequence; they are positive and rise from one generator. Setting the options starts a fresh
// generator, with its time and sequence reset.
namespace GZ.IdGenerator
{
    using System;

    public class IdGeneratorOptions
    {
        public IdGeneratorOptions(ushort workerId)
        {
            WorkerId = workerId;
        }
        public ushort WorkerId { get; }
    }

    public static class YitIdHelper
    {
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly object Gate = new object();
        private static IdGeneratorOptions options;
        private static long lastMilliseconds;
        private static long sequence;

        public static void SetIdGenerator(IdGeneratorOptions idGeneratorOptions)
        {
            lock (Gate)
            {
                options = idGeneratorOptions;
                lastMilliseconds = 0;
                sequence = 0;
            }
        }

        public static long NextId()
        {
            lock (Gate)
            {
                long milliseconds = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
                if (milliseconds > lastMilliseconds)
                {
                    lastMilliseconds = milliseconds;
                    sequence = 0;
                }
                else if (++sequence > 0xFFF)
                {
                    lastMilliseconds++;
                    sequence = 0;
                }
                return lastMilliseconds << 22 | (options.WorkerId & 0x3FFL) << 12 | sequence;
            }
        }
    }
}
