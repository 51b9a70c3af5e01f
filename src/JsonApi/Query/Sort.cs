/*
 * Collects field names, each with a sort direction, and renders them as one sort query parameter.
 * Fields can be added as a SortField, by name, or by a reflected field's name. They appear in the
 * order they were added, and duplicates are kept.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace JsonApi.Query
{
	public class Sort
	{
        private const string sortQueryFormat = "sort=";
        private StringBuilder builder = new StringBuilder();
		private List<SortField> sortFields = new List<SortField>();

		public Sort()
		{
        }

        public int AmountOfFields
        {
            get { return sortFields.Count; }
        }

        public void Clear()
        {	
            sortFields.Clear();
		}

		public void AddField(SortField field)
		{
			sortFields.Add(field);
		}

		public void AddField(string fieldName, SortMode mode)
		{	
			sortFields.Add(new SortField(fieldName, mode));
		}

		/// <summary>
		/// Only the member's Name is used, so fieldInfo must not be null.
		/// </summary>
		public void AddField(FieldInfo fieldInfo, SortMode mode)
		{		
			sortFields.Add(new SortField(fieldInfo.Name, mode));
		}

		public override string ToString()
		{
			// Example: name ascending then age descending gives "sort=name,-age"; with no fields
			// the result is just "sort=".
			builder.Clear();
            builder.Append(sortQueryFormat);
			
			for (int i = 0; i < sortFields.Count; ++i)
			{
				SortField sortField = sortFields[i];
				
				if (sortField.Mode == SortMode.Descending)
				{	
					builder.Append("-");
				}
				
				builder.Append(sortField.FieldName);
				
				// The comma goes between fields only, never after the last one.
				if (i < sortFields.Count - 1)
				{	
					builder.Append(",");
				}
			}
			
			return builder.ToString();
		}
	}

	public class SortField
	{
		public SortField(string fieldName, SortMode mode)
		{
			this.fieldName = fieldName;
			this.mode = mode;
		}

		/// <summary>
		/// Mode keeps its enum default value when only a name is given.
		/// </summary>
		public SortField(string fieldName)
		{
			this.fieldName = fieldName;
		}
		
		private string fieldName;
		public string FieldName
		{
			get { return fieldName; }
			set { fieldName = value; }
		}
		
		private SortMode mode;
		public SortMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}
	}
}
