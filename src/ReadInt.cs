/*
 * Converts any object with Convert.ToInt32, returning 0 for null or a failed conversion.
 */
using System;
using UnityEngine;

public class ReadInt
{
	public static int Read(object obj)
	{
		if (obj == null)
		{
			return 0;
		}

		int result = 0;
		try
		{
			result = Convert.ToInt32(obj);
		}
		catch (Exception exception)
		{
			Debug.LogWarning(exception.Message);
			return 0;
		}

		return result;
	}
}
