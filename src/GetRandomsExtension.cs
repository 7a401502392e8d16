/*
 * Random integer helpers built on UnityEngine.Random.Range with int bounds, so 'end' is never
 * returned. Each method draws a value and keeps redrawing until it is neither excluded nor already
 * picked. Nothing limits the number of retries, so the range must hold enough allowed values for
 * the loop to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public static class GetRandomsExtension {
	
	/// <summary>
	/// Returns a random number of values between 'start' (inclusive) and 'end' (Exclusive) except 'expact' value
	/// 
    /// Describe about random number generation in http://msdn.microsoft.com/en-us/library/f7s023d2.aspx
    /// If it has to generate wide range of random no. for every objects call this function in Update()
    /// If it has to generate non-repeated random no. for every objects call this function in Start()
    /// 
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>

	public static int GetRandomExpact (int start, int end, int expact)
	{
        int num = UnityEngine.Random.Range (start, end);
		// With start 1, end 7 and expact 6, draws come from 1..6 and only a 6 is redrawn. The
		// range must contain at least one value other than expact, or the loop does not end.
		while(num == expact)
			num = UnityEngine.Random.Range (start, end);
		return num;
	}
	
	/// <summary>
	/// Returns a random number of values between 'start' (inclusive) and 'end' (Exclusive) except 'expact[]' values
	/// 
    /// Describe about random number generation in http://msdn.microsoft.com/en-us/library/f7s023d2.aspx
    /// If it has to generate wide range of random no. for every objects call this function in Update()
    /// If it has to generate non-repeated random no. for every objects call this function in Start()
    /// 
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	
	public static int GetRandomExpact (int start, int end,List<int> expact)
	{
        int num = UnityEngine.Random.Range (start, end);
        // Every value in expact is rejected, and duplicates in the list make no difference. The
        // list must be non-null, and the range must hold at least one unlisted value.
        while (expact.Contains(num))
            num = UnityEngine.Random.Range(start, end);
		return num;
	}
	
	/// <summary>
	/// Shuffles integer values with non-repeated random values between 'start' ( Inclusive) and 'end' (Exclusive)
	/// 
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	/// <param name="totalno">Total number of values need to return</param>
	
	public static List<int> GetRandomList( int start, int end, int totalno)
	{
		List<int> randomlist = new List<int>();
		int temp = 0;
		for(int i=0; i<totalno; i++)
		{
			temp = UnityEngine.Random.Range(start,end);
			// As the list fills, repeats become more likely, so picking nearly all of a range
			// takes many draws. totalno must not exceed end - start. Example: start 0, end 5,
			// totalno 5 returns 0..4 in random order.
			while(randomlist.Contains(temp))
				temp = UnityEngine.Random.Range(start,end);
			randomlist.Add(temp);
		}
		return randomlist;
    }

    /// <summary>
    /// Shuffles integer values with non-repeated random values between 'start' ( Inclusive) and 'end' (Exclusive)
    /// Except the 'expact' list values
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="totalno"></param>
    /// <param name="expact"></param>
    /// <returns></returns>
    public static List<int> GetRandomExpactedList(int start, int end, int totalno, List<int> expact)
    {
        List<int> randomlist = new List<int>();
        int temp = 0;
        for (int i = 0; i < totalno; i++)
        {
            temp = UnityEngine.Random.Range(start, end);
            // Allowed values are those in the range that are not in expact, and totalno must not
            // exceed how many there are. Example: end 10 with start 0, expact {2,3} and totalno 8
            // returns the eight remaining values in random order.
            while (randomlist.Contains(temp) || expact.Contains(temp))
                temp = UnityEngine.Random.Range(start, end);
            randomlist.Add(temp);
        }
        return randomlist;
    }
}
