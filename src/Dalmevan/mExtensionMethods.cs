/*
 * Static extension helpers for Unity code: an integer range test, remapping a float onto a 0-to-1
 * scale, converting Vector2Int and Vector3 collections to Vector2 arrays, and invoking delegates
 * that may be null. The methods share no state.
 */
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;


namespace Dalmevan
{
	public static class mExtensionMethods
	{

		/// <summary>
		/// Each bound's strictness is chosen on its own, so 5.InRange(5, 9, false) fails only on
		/// the lower test.
		/// </summary>
		public static bool InRange(this int intValue, int min, int max, bool minInclusive = true, bool maxInclusive = true)
		{
			bool minCondition = minInclusive ? (min <= intValue) : (min < intValue);
			bool maxCondition = maxInclusive ? (intValue <= max) : (intValue < max);
			return minCondition && maxCondition;
		}

		public static float Convert01(this float floatValue, float originalStart, float originalEnd)
		{
			// Maps originalStart to 0 and originalEnd to 1 with no clamping, so 15 over 10..20
			// gives 0.5 and 25 gives 1.5.
			float divider = 1f / (originalEnd - originalStart);
			return (floatValue - originalStart) * divider;
		}

		public static Vector2[] ToVector2Array(this Vector2Int[] reference)
		{
			var length = reference.Length;
			var vector2 = new Vector2[length];

			for (int i = 0; i < length; i++)
			{
				vector2[i] = (Vector2) reference[i];
			}

			return vector2;
		}

		public static Vector2[] ToVector2Array(this List<Vector2Int> reference)
		{
			var length = reference.Count;
			var vector2 = new Vector2[length];

			for (int i = 0; i < length; i++)
			{
				vector2[i] = (Vector2) reference[i];
			}

			return vector2;
		}

		public static Vector2 ToVector2(this Vector2Int reference)
		{
			return (Vector2) reference;
		}

		/// <summary>
		/// The cast keeps x and y and drops z.
		/// </summary>
		public static Vector2[] ToVector2(this Vector3[] reference)
		{
			var length = reference.Length;
			var vector2 = new Vector2[length];

			for (int i = 0; i < length; i++)
			{
				vector2[i] = (Vector2) reference[i];
			}

			return vector2;
		}

		public static bool Equals(this Vector2Int reference, Vector2Int other)
		{
			return reference.x == other.x && reference.y == other.y;
		}

		/// <summary>
		/// A null delegate is skipped rather than throwing.
		/// </summary>
		public static void Raise(this Action action)
		{
			action?.Invoke();
		}

		public static void Raise<T>(this Action<T> action, T parameter)
		{
			action?.Invoke(parameter);
		}

		public static void Raise<T1, T2>(this Action<T1, T2> action, T1 parameter1, T2 parameter2)
		{
			action?.Invoke(parameter1, parameter2);
		}

		/// <summary>
		/// When the delegate is null, the caller gets default(TResult), such as 0 for int or null
		/// for reference types.
		/// </summary>
		public static TResult Raise<TResult>(this Func<TResult> action)
		{
			return action != null ? action() : default;
		}

		public static TResult Raise<T1, TResult>(this Func<T1, TResult> action, T1 parameter1)
		{
			return action != null ? action(parameter1) : default;
		}

		public static TResult Raise<T1, T2, TResult>(this Func<T1, T2, TResult> action, T1 parameter1, T2 parameter2)
		{
			return action != null ? action(parameter1, parameter2) : default;
		}
	}
}
