using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.BusinesLogic
{
	/// <summary>
	/// Utility class to help translate classes and lists of classes between various tiers in the application (e.g. BusinessModel, DTOs, and so on).
	/// </summary>
	public static class TranslationUtility
	{
		/// <summary>
		/// Takes an array of objects (using Linq) and translates it to an array list of objects.
		/// </summary>
		/// <returns>The translate array to array.</returns>
		/// <param name="sourceArray">Source array.</param>
		/// <param name="mapFunction">Map function.</param>
		/// <typeparam name="TSourceType">The source type.</typeparam>
		/// <typeparam name="TDestinationType">The destination type.</typeparam>
		public static TDestinationType[] TranslateArrayToArray<TSourceType, TDestinationType>(TSourceType[] sourceArray, Func<TSourceType, TDestinationType> mapFunction)
		{
			// A null source returns an empty array rather than null, so callers can iterate
			// without checking. A null mapFunction throws only when the source is non-empty.
			if (sourceArray == null)
			{
				return new TDestinationType[0];
			}
			else
			{
				return sourceArray.Select(obj => mapFunction.Invoke(obj)).ToArray();
			}
		}

		/// <summary>
		/// Takes an array of objects (using LINQ) and translates it to a list of objects.
		/// </summary>
		/// <returns>The translate array to list.</returns>
		/// <param name="sourceArray">Source array.</param>
		/// <param name="mapFunction">Map function.</param>
		/// <typeparam name="TSourceType">The source type.</typeparam>
		/// <typeparam name="TDestinationType">The destination type.</typeparam>
		public static List<TDestinationType> TranslateArrayToList<TSourceType, TDestinationType>(TSourceType[] sourceArray, Func<TSourceType, TDestinationType> mapFunction)
		{
			// A null source returns an empty list; elements are mapped in source order.
			if (sourceArray == null)
			{
				return new List<TDestinationType>() { };
			}
			else
			{
				return sourceArray.Select(obj => mapFunction.Invoke(obj)).ToList();
			}
		}

		/// <summary>
		/// Takes a list of objects and translates it to an array of objects.
		/// </summary>
		/// <returns>The translate list to array.</returns>
		/// <param name="sourceArray">Source array.</param>
		/// <param name="mapFunction">Map function.</param>
		/// <typeparam name="TSourceType">The source type.</typeparam>
		/// <typeparam name="TDestinationType">The destination type.</typeparam>
		public static TDestinationType[] TranslateListToArray<TSourceType, TDestinationType>(List<TSourceType> sourceArray, Func<TSourceType, TDestinationType> mapFunction)
		{
			// A null list returns an empty array rather than null.
			if (sourceArray == null)
			{
				return new TDestinationType[0];
			}
			else
			{
				return sourceArray.Select(obj => mapFunction.Invoke(obj)).ToArray();
			}
		}

		/// <summary>
		/// Takes a list of objects and translates it to a list of objects.
		/// </summary>
		/// <returns>The translate list to list.</returns>
		/// <param name="sourceArray">Source array.</param>
		/// <param name="mapFunction">Map function.</param>
		/// <typeparam name="TSourceType">The source type.</typeparam>
		/// <typeparam name="TDestinationType">The destination type.</typeparam>
		public static List<TDestinationType> TranslateListToList<TSourceType, TDestinationType>(List<TSourceType> sourceArray, Func<TSourceType, TDestinationType> mapFunction)
		{
			// A null list returns an empty list; a new list is always returned, never the source.
			if (sourceArray == null)
			{
				return new List<TDestinationType>() { };
			}
			else
			{
				return sourceArray.Select(obj => mapFunction.Invoke(obj)).ToList();
			}
		}

		/// <summary>
		/// Takes the object and creates a list of the resulting items.  Used when singleton object is returned
		/// from a service (that actually should have been a list returned), but object was changed to a single object on the back-end.
		/// </summary>
		/// <returns>The translate object to list.</returns>
		/// <param name="sourceObject">Source object.</param>
		/// <param name="mapFunction">Map function.</param>
		/// <typeparam name="TSourceType">The source type.</typeparam>
		/// <typeparam name="TDestinationType">The destination type.</typeparam>
		public static List<TDestinationType> TranslateObjectToList<TSourceType, TDestinationType>(TSourceType sourceObject, Func<TSourceType, TDestinationType> mapFunction)
		{
			// Wraps a single item in a one-element list; a null item gives an empty list instead
			// of a list containing a mapped null.
			if (sourceObject == null) {  return new List<TDestinationType>(){ }; } else {  return new List<TDestinationType>() { mapFunction.Invoke(sourceObject) };
			}
		}
	}
}
