// Stand-in for the random-number plug-in: an MT19937 Mersenne Twister and the generator choice pRNGs.
using System;

public enum pRNGs { RngNativeDotNet, RngMersenneTwister, RngCryptoServiceProvider }

/// <summary>MT19937, written from the published algorithm.</summary>
public class MersenneTwister
{
    const int N = 624, M = 397;
    readonly uint[] mt = new uint[N];
    int index = N;

    public MersenneTwister() : this((uint)Environment.TickCount) { }

    public MersenneTwister(uint seed)
    {
        mt[0] = seed;
        for (int i = 1; i < N; i++) mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
    }

    public uint NextUInt32()
    {
        if (index >= N)
        {
            for (int i = 0; i < N; i++)
            {
                uint y = (mt[i] & 0x80000000u) | (mt[(i + 1) % N] & 0x7fffffffu);
                mt[i] = mt[(i + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? 0x9908b0dfu : 0u);
            }
            index = 0;
        }
        uint x = mt[index++];
        x ^= x >> 11;
        x ^= (x << 7) & 0x9d2c5680u;
        x ^= (x << 15) & 0xefc60000u;
        return x ^ (x >> 18);
    }

    /// <summary>A value with min &lt;= value &lt; max, every value equally likely; min when the range is empty.</summary>
    public uint NextUInt32(uint min, uint max)
    {
        if (max <= min) return min;
        uint range = max - min, skip = (0u - range) % range; // the first 2^32 mod range draws would bias the result
        uint r;
        do r = NextUInt32(); while (r < skip);
        return min + r % range;
    }
}
