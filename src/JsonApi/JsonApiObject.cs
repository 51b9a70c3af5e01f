/*
 * Holds a resource's id and type strings; the constructors set both, only type, or neither,
 * leaving unset fields null.
 */
namespace JsonApi
{
	public class JsonApiObject
	{
		public JsonApiObject(string id, string type)
		{
			this.id = id;
			this.type = type;
		}

		public JsonApiObject(string type)
		{
			this.type = type;
		}

		public JsonApiObject()
		{ }

		private string id;
        public string Id
		{
			get { return this.id; }
					   set { id = value; }
		}

		private string type;
        public string Type
		{
			get { return this.type; }
					   set { type = value; }
		}
	}
}
