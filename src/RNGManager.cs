/*
 * Picks a number from min up to but not including max, using one of three generators chosen by the
 * pRNGs value; a value with no case returns 0.
 */
using UnityEngine;

public class RNGManager : MonoBehaviour 
{
    public static uint getRandomRange( pRNGs activeRNG , int min , int max )
    {
        uint num = 0;
        switch (activeRNG)
        {
            // Random numbers generators
        case pRNGs.RngNativeDotNet:
            num = (uint) UnityEngine.Random.Range(min, max);
            break;
        case pRNGs.RngMersenneTwister:
            // Function NextUInt32(Min, Max) needs "min <= value < max"
            num = rng.NextUInt32((uint) min, (uint) max);
            break;
        case pRNGs.RngCryptoServiceProvider:
            num = (uint) RNCrypto.GetRandomIntBetween(min,max);
            break;
        }
        return num;
    }
    
    /// <summary>
    /// One shared Mersenne Twister instance serves every call that selects it.
    /// </summary>
    public static MersenneTwister rng = new MersenneTwister();
}
