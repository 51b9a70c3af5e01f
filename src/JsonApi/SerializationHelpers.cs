/*
 * Converts between FullSerializer fsData trees and plain .NET values, and adds a Clear extension
 * for StringBuilder that the query builders call. The Serialize pair walks an IDictionary or IList
 * and writes each supported value into an existing fsData dictionary or list, recursing into
 * nested collections. The Resolve pair does the reverse, producing Dictionary<string, object> and
 * List<object>. Both directions read the shared format field, so a DateTime that is written out is
 * parsed back as a DateTime. The two methods in each pair call each other to handle nesting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer;
using System.Text;
using System.Globalization;

internal static class StringBuilderMethods
{
    /// <summary>
    /// Setting Length to 0 empties the builder while leaving its allocated capacity in place.
    /// </summary>
    public static void Clear(this StringBuilder value)
    {
        value.Length = 0;
    }
}

namespace JsonApi
{

	public static partial class SerializationHelpers
	{
        /// <summary>
        /// Public and mutable, and used by both the writers and the readers, so changing it also
        /// changes which strings are parsed back as DateTime. T and Z are copied as literal
        /// characters. FFFFFF drops trailing zero digits, so a time on a whole second gets no
        /// fractional part at all.
        /// </summary>
        public static string format = "yyyy-MM-ddTHH:mm:ss.FFFFFFZ";

        /// <summary>
        /// Returns the instance fields, public and non-public, of outType and every base type up to
        /// object, with the most-derived type's fields first.
        /// </summary>
        public static List<FieldInfo> GetFieldInfoRecursive(Type outType)
        {		
			List<FieldInfo> outList = new List<FieldInfo>();
			
			Type curType = outType;
			while (curType != null)
			{
				// Without DeclaredOnly, each level also returns the non-private fields it
				// inherits, so such fields can appear once per level in the result.
				foreach (FieldInfo field in curType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					outList.Add(field);
				}
				
				curType = curType.BaseType;
			}
			
			return outList;
		}
		
		/// <summary>
		/// Writes each entry of dict into fsOut, which must already be an fsData dictionary. Keys
		/// are cast to string, so a non-string key throws InvalidCastException. A value whose type
		/// is not handled below, such as decimal, byte or an enum, is skipped and leaves no key.
		/// </summary>
		public static void SerializeDictionaryRecursive(fsData fsOut, IDictionary dict)
		{
			foreach (DictionaryEntry entry in dict)
			{
				if (entry.Value == null)
				{
					// A null value becomes a JSON null rather than being dropped.
					fsOut.AsDictionary[(string)entry.Key] = new fsData();
				}
				else
				{
					Type type = entry.Value.GetType();
					
					if (type == typeof(bool))
					{
						fsOut.AsDictionary[(string)entry.Key] = new fsData((bool)entry.Value);
					}
					else if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64))
					{
						// All three integer widths are widened to Int64;
						// ResolveDictionaryRecursive later narrows the value back to Int32 when it
						// fits.
						fsOut.AsDictionary[(string)entry.Key] = new fsData(Convert.ToInt64(entry.Value));
					}
					else if (type == typeof(float))
					{
						float val = (float)entry.Value;
						
						// JSON has no literal for infinity, so infinities are clamped to the
						// largest and the most negative double, while NaN takes the plain
						// conversion path.
						if (val == float.PositiveInfinity)
						{
							fsOut.AsDictionary[(string)entry.Key] = new fsData(double.MaxValue);
						}
						else if (val == float.NegativeInfinity)
						{	
							fsOut.AsDictionary[(string)entry.Key] = new fsData(double.MinValue);
						}
						else
						{
							fsOut.AsDictionary[(string)entry.Key] = new fsData(Convert.ToDouble(entry.Value));
						}
					}
					else if (type == typeof(double))
					{
						double val = (double)entry.Value;
						
						if (val == double.PositiveInfinity)
						{	
							fsOut.AsDictionary[(string)entry.Key] = new fsData(double.MaxValue);
						}
						else if (val == double.NegativeInfinity)
						{
							fsOut.AsDictionary[(string)entry.Key] = new fsData(double.MinValue);
						}
						else
						{
							fsOut.AsDictionary[(string)entry.Key] = new fsData(Convert.ToDouble(entry.Value));
						}
					}
					else if (type == typeof(DateTime))
					{
                        // Written with the shared format in invariant culture, so the same text is
                        // produced on any machine locale.
                        fsOut.AsDictionary[(string)entry.Key] = new fsData(((DateTime)entry.Value).ToString(format, CultureInfo.InvariantCulture));
					}
                    else if (type == typeof(Guid))
                    {
                        // Guid.ToString() gives the default hyphenated form.
                        fsOut.AsDictionary[(string)entry.Key] = new fsData(((Guid)entry.Value).ToString());
                    }
					else if (type == typeof(string))
					{
						fsOut.AsDictionary[(string)entry.Key] = new fsData((string)entry.Value);
					}
					else if (typeof(IList).IsAssignableFrom(type))
					{
						// The nested list is placed in fsOut first and then filled in place
						// through the same key; the dictionary branch below does the same.
						fsOut.AsDictionary[(string)entry.Key] = fsData.CreateList();
						SerializeListRecursive(fsOut.AsDictionary[(string)entry.Key], (IList)entry.Value);
					}
					else if (typeof(IDictionary).IsAssignableFrom(type))
					{
						fsOut.AsDictionary[(string)entry.Key] = fsData.CreateDictionary();
						SerializeDictionaryRecursive(fsOut.AsDictionary[(string)entry.Key], (IDictionary)entry.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Appends each item of list to fsOut, which must already be an fsData list, keeping any
		/// items already in it. Unlike the dictionary version, float and double are converted
		/// directly, so infinities pass through without clamping.
		/// </summary>
		public static void SerializeListRecursive(fsData fsOut, IList list)
		{
			List<fsData> outList = fsOut.AsList;
			
			// Unsupported item types are skipped, so the output can be shorter than the input: [1,
			// 2.5m, "a"] becomes [1, "a"] and later indexes shift down.
			foreach(object entry in list)
			{
				if (entry == null)
				{
					outList.Add(new fsData());
				}
				else
				{
					Type type = entry.GetType();
					
					if (type == typeof(bool))
					{
						outList.Add(new fsData((bool)entry));
					}
					else if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64))
					{
						outList.Add(new fsData(Convert.ToInt64(entry)));
					}
					else if (type == typeof(float) || type == typeof(double))
					{
						outList.Add(new fsData(Convert.ToDouble(entry)));
					}
					else if (type == typeof(DateTime))
					{
						outList.Add(new fsData(((DateTime)entry).ToString(format, CultureInfo.InvariantCulture)));
					}
					else if (type == typeof(Guid))
                        {
                            outList.Add(new fsData(((Guid)entry).ToString()));
                        }
                        else if (type == typeof(string))
					{
						// A string's ToString returns the same string, so the text is written
						// unchanged.
						outList.Add(new fsData(entry.ToString()));
					}
					else if (typeof(IList).IsAssignableFrom(entry.GetType()))
					{
						// A new nested fsData container is filled completely before it is
						// appended.
						fsData newList = fsData.CreateList();
						SerializeListRecursive(newList, (IList)entry);
						outList.Add(newList);
					}
					else if (typeof(IDictionary).IsAssignableFrom(entry.GetType()))
					{
						fsData newDict = fsData.CreateDictionary();
						SerializeDictionaryRecursive(newDict, (IDictionary)entry);
						outList.Add(newDict);
					}
				}
			}
		}
		
		/// <summary>
		/// Converts a JSON object to null, bool, Int32 (Int64 beyond its range), double, DateTime,
		/// Guid, string, List&lt;object&gt; or Dictionary&lt;string, object&gt;. dict.Add throws on
		/// a key dict already holds, so pass an empty dictionary.
		/// </summary>
		public static void ResolveDictionaryRecursive(fsData data, Dictionary<string, object> dict)
		{
			// Walks data's entries with the enumerator directly; each case adds exactly one key,
			// except an Object entry that is not a dictionary, which adds none.
			Dictionary<string, fsData>.Enumerator enumerator = data.AsDictionary.GetEnumerator();
			while (enumerator.MoveNext())
			{
				switch(enumerator.Current.Value.Type)
				{
				case fsDataType.Null:
					{
						dict.Add(enumerator.Current.Key, null);
					}
					break;
				case fsDataType.Boolean:
					{
						dict.Add(enumerator.Current.Key, enumerator.Current.Value.AsBool);
					}
					break;
				case fsDataType.Int64:
					{
						// Integers come back as Int32, not the Int64 they were written as, unless
						// they do not fit in one.
						Int64 value = enumerator.Current.Value.AsInt64;
						dict.Add(enumerator.Current.Key, value >= Int32.MinValue && value <= Int32.MaxValue ? (object)(Int32)value : value);
					}
					break;
				case fsDataType.Double:
					{
						dict.Add(enumerator.Current.Key, enumerator.Current.Value.AsDouble);
					}
					break;
                    case fsDataType.String:
                        {
                            DateTime date;
                            Guid guid;
                            // Strings are tried first as a DateTime in the exact shared format,
                            // then as a Guid, and only then kept as text; so a plain string that
                            // happens to match either form comes back as that type.
                            if (DateTime.TryParseExact(enumerator.Current.Value.AsString, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
                            {
                                dict.Add(enumerator.Current.Key, date);
                            }
                            else if (TryParseGuid(enumerator.Current.Value.AsString, out guid))
                            {
                                dict.Add(enumerator.Current.Key, guid);
                            }
                            else
                            {
                                dict.Add(enumerator.Current.Key, enumerator.Current.Value.AsString);
                            }
                        }
					break;
				case fsDataType.Array:
					{
						// The nested list is created fresh and filled before it is added under the
						// key.
						List<object> list = new List<object>();
						ResolveListRecursive(enumerator.Current.Value, list);
						dict.Add(enumerator.Current.Key, list);
					}
					break;
				case fsDataType.Object:
					{
						if (enumerator.Current.Value.IsDictionary)
						{
							Dictionary<string, object> newDict = new Dictionary<string, object>();
							ResolveDictionaryRecursive(enumerator.Current.Value, newDict);
							dict.Add(enumerator.Current.Key, newDict);
						}
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// Appends each element of data, which must be an fsData list, to list in order, using the
		/// same conversions as ResolveDictionaryRecursive; an Object element that is not a
		/// dictionary adds nothing, so later indexes shift.
		/// </summary>
		public static void ResolveListRecursive(fsData data, List<object> list)
		{
			foreach(fsData entry in data.AsList)
			{
				switch(entry.Type)
				{
				case fsDataType.Null:
					{
						list.Add(null);
					}
					break;
				case fsDataType.Boolean:
					{
						list.Add(entry.AsBool);
					}
					break;
				case fsDataType.Int64:
					{
						Int64 value = entry.AsInt64;
						// Example: 42 is added as Int32 42, while 5000000000, outside Int32's
						// range, stays Int64.
						list.Add(value >= Int32.MinValue && value <= Int32.MaxValue ? (object)(Int32)value : value);
					}
					break;
				case fsDataType.Double:
					{
						list.Add(entry.AsDouble);
					}
					break;
                    case fsDataType.String:
                        {
                            DateTime date;
                            Guid guid;
                            // Same order as the dictionary case: exact-format DateTime first, then
                            // Guid, then the plain string.
                            if (DateTime.TryParseExact(entry.AsString, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
                            {
                                list.Add(date);
                            }
                            else if (TryParseGuid(entry.AsString, out guid))
                            {
                                list.Add(guid);
                            }
                            else
                            {
                                list.Add(entry.AsString);
                            }
                        }
                        break;
				case fsDataType.Array:
					{
						List<object> newList = new List<object>();
						ResolveListRecursive(entry, newList);
						list.Add(newList);
					}
					break;
				case fsDataType.Object:
					{
						if (entry.IsDictionary)
						{
							Dictionary<string, object> dict = new Dictionary<string, object>();
							ResolveDictionaryRecursive(entry, dict);
							list.Add(dict);
						}
					}
					break;
				}
			}
		}
	}
}
