/*
 * Grows and shrinks arrays by pointing the caller's reference at a newly built array. Each call
 * allocates and copies, and the array passed in is never written to.
 */
using System;
using System.Linq;

namespace ProGroups
{
	internal static class ArrayExt
	{
		public static void Add<T>(ref T[] array, T val)
		{
			T[] result = new T[array.Length + 1];
			Array.Copy(array, result, array.Length);
			result[array.Length] = val;
			array = result;
		}

		public static void AddRange<T>(ref T[] array, T[] values)
		{
			T[] result = new T[array.Length + values.Length];
			Array.Copy(array, result, array.Length);
			Array.Copy(values, 0, result, array.Length, values.Length);
			array = result;
		}

		public static void Remove<T>(ref T[] array, T value)
		{
			// Drops every element equal to value, not just the first; a null value throws because
			// Equals is called on it.
			array = (from x in array
				where !value.Equals(x)
				select x).ToArray();
		}

		public static void Remove<T>(ref T[] array, T[] values)
		{
			array = (from x in array
				where !values.Contains(x)
				select x).ToArray();
		}

		public static void RemoveAt<T>(ref T[] array, int index)
		{
			T[] result = new T[array.Length - 1];
			for (int i = 0; i < array.Length; i++)
			{
				if (i != index)
				{
					// Elements after index shift down one: removing index 1 from [a,b,c] leaves a
					// at 0 and moves c to 1.
					result[(i <= index) ? i : (i - 1)] = array[i];
				}
			}
			array = result;
		}
	}
}
