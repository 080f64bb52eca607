using UnityEngine;
using System;
using System.Security.Cryptography;

/// <summary>
/// Returns a value from minValue up to but not including maxValue, drawn from the system crypto
/// generator.
/// </summary>
public class RNCrypto : MonoBehaviour
{
    public static int GetRandomIntBetween ( int minValue , int maxValue )
    {
        // based on:
        // http://stackoverflow.com/questions/3074481/generating-random-numbers-in-the-range-255255-using-rngcryptoserviceprovider
        
        using var generator = new System.Security.Cryptography.RNGCryptoServiceProvider() ;
        
        // It has to be a positive number, so if we want a range from 5 to 20 for example:
        // 20 - 5 = 15 
        var range = maxValue - minValue ;
        
        byte [] fourBytes = new byte[4] ;   // byte has 1 byte so we only need 4 of them to have an UInt
        
        while (true) 
        {
            generator.GetBytes (fourBytes) ;
            
            // convert 4 bytes to an UInt32
            uint oRandomResult = BitConverter.ToUInt32 (fourBytes, 0) ;
            
            // We need to use modules (remainder) to get the random number in the desired range
            // but with this kind of random number generators, a simple modulus could cause some "range numbers" to have a higher propability.
            // Some range numbers could became more likely than others, which is bad.
            // So we ignore some numbers to get a better distribution:
            
            // 2147483647 + 1 = 2147483648
            const long MaxRange = (long)Int32.MaxValue + 1 ;
            
            // Values at or above MaxRange - remainder are drawn again so each result is equally
            // likely. For range 15: 2147483648 % 15 = 8, so draws of 2147483640 or more are thrown
            // away.
            long remainder = MaxRange % range ;
            
            // We check if our random number is inside the range where we will have the same probabilities for each number.
            // Then we just ignore the "remainder" numbers
            if (oRandomResult < MaxRange - remainder) 
            {
                // In this example we get the remainder of a division
                return ( int )( minValue + ( oRandomResult % range ) ) ;
            }
        }
    }
}
