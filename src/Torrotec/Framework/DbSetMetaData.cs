/*
 * Reflects over an entity type once, at construction, and caches what the rest of the framework
 * needs. It collects the table name from the TableAttribute and the public property names in
 * reflection order. For each property it stores the PropertyInfo and custom attributes, and it
 * records the property marked PrimaryKeyAttribute and those marked ForeignKeyAttribute. Later
 * lookups by property name read these caches instead of reflecting again.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Torrotec.Framework
{
	public class DbSetMetaData
	{
		private string tableName;
		private Type entityType;
		private string primaryKey;

		private List<string> names = new List<string>();
		private List<string> foreignKeys = new List<string>();
		private Dictionary<string, PropertyInfo> properties = new Dictionary<string,PropertyInfo>();
		private Dictionary<string, object[]> attributes = new Dictionary<string,object[]>();

		public DbSetMetaData (Type entryType)
		{
			this.entityType = entryType;
			
			// Throws unless exactly one TableAttribute (inherited ones included) is found on the
			// type.
			SetTableName(entryType);
			SetPropertiesAndAttributes(entryType);
		}

		public List<string> PropertyNames
		{
			get { return names; }
		}

		public string TableName
		{
			get { return tableName; }
		}

		public Type EntityType
		{
			get { return entityType; }
		}

		public string PrimaryKey
		{
			get { return primaryKey; }
		}

		public List<string> ForeignKeys
		{
			get { return foreignKeys; }
		}

		public PropertyInfo GetEntityProperty(string name)
		{
			PropertyInfo info = null;
			// Returns null for an unknown property name instead of throwing.
			properties.TryGetValue(name, out info);

			return info;
		}

		/// <summary>
		/// Returns the first attribute on the property that is assignable to T, or null if the
		/// property is unknown or carries none.
		/// </summary>
		public T GetEntityAttribute<T>(string propertyName) where T : class
		{
			object[] attribs = null;

			if(!attributes.TryGetValue(propertyName, out attribs))
				return default(T);

			foreach(object attrib in attribs)
			{
				if(attrib as T != null)
					return (T)attrib;
			}

			return default(T);
		}

		public object[] GetEntityAttributes(string propertyName)
		{
			object[] attribs = null;
			attributes.TryGetValue(propertyName, out attribs);

			return attribs;
		}

		private void SetPropertiesAndAttributes(Type setEntryType)
		{
			PropertyInfo[] infos = setEntryType.GetProperties();

			foreach (PropertyInfo info in infos)
			{
				names.Add(info.Name);
				properties.Add(info.Name, info);
				// GetCustomAttributes(true) includes inherited attributes. The array must be
				// stored before the two checks below, because GetEntityAttribute reads it from
				// this dictionary.
				attributes.Add(info.Name, info.GetCustomAttributes(true));

				// If several properties carry PrimaryKeyAttribute, the last one in reflection
				// order wins.
				if (this.GetEntityAttribute<PrimaryKeyAttribute>(info.Name) != null)
					primaryKey = info.Name;

				if (this.GetEntityAttribute<ForeignKeyAttribute>(info.Name) != null)
					foreignKeys.Add(info.Name);
			}
		}

		private void SetTableName(Type entryType)
		{
			object[] attribs = entryType.GetCustomAttributes(typeof(TableAttribute), true);

			// Both zero and several TableAttribute instances fail here.
			if (attribs.Length != 1)
				throw new Exception("Cannot create set meta data: table attribute not found.");

			this.tableName = (attribs[0] as TableAttribute).Name;
		}
	}
}
