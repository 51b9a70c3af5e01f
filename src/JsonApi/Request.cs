using System;
using System.Text;

namespace JsonApi
{
	/// <summary>
	/// Describes one API call. FullUrl joins Domain and ResourcePath as they are, so the slash
	/// between them must be in one of the two.
	/// </summary>
	public class Request
	{
        private StringBuilder fullUrlBuilder = new StringBuilder();

		private Headers headers = new Headers();
		private Query.Sort sort = new Query.Sort();
		private Query.Paging paging = new Query.Paging();
		private string domain = null;
		private string resourcePath = null;
		private string payload = null;
		private HttpMethod httpMethod;
        private float timeOut = float.PositiveInfinity;

		public Request()
		{}
		
        public Headers Headers
		{
			get { return headers; }
			set { headers = value; }
		}
		
        public Query.Sort Sorting
		{
			get { return sort; }
			set { sort = value; }
		}
		
        public Query.Paging Paging
		{
			get { return paging; }
			set { paging = value; }
		}
		
        public string Domain
		{
			get { return domain; }
			set { domain = value; }
		}
		
        public string ResourcePath
		{
			get { return resourcePath; }
			set { resourcePath = value; }
		}
		
        public string Payload
		{
			get { return payload; }
			set { payload = value; }
		}
		
	  	public HttpMethod HttpMethod
		{
			get { return httpMethod; }
			set { httpMethod = value; }
		}

        public float TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        /// <summary>
        /// Full URL of the request, such as "https://www.domain.com/api/v1/somePath?query=variables"
        /// </summary>
		public string FullUrl
		{
			get 
			{ 
                fullUrlBuilder.Clear();
                // A null Domain or ResourcePath appends nothing.
                fullUrlBuilder.Append(domain);
                fullUrlBuilder.Append(resourcePath);
                // For example, ResourcePath "/items" with Paging(1, 10) and name descending gives
                // "/items?page[number]=1&page[size]=10&sort=-name".
                AppendQueryUrl(fullUrlBuilder);
                return fullUrlBuilder.ToString();
            }
		}

		/// <summary>
		/// The query URL by itself. If no variables are present, this will be empty which equates to no variables.
		/// Other functions and properties exist for including this in a fully formed URL, such as the FullUrl property.
		/// </summary>
        /// <param name="builder">The builder that the URL will be appended to.</param>
        void AppendQueryUrl(StringBuilder builder)
		{
			bool isFirstVar = true;
			
			if (paging != null)
			{
				// Paging is added only when either value differs from the unset -1.
				if (paging.PageNumber != -1 || 
				    paging.PageSize   != -1)
				{
					AppendVariable(builder, isFirstVar, paging.ToString());
					isFirstVar = false;
				}
			}
			
			if (sort != null)
			{
				if (sort.AmountOfFields > 0)
				{
					// Sort is appended last, so isFirstVar is not updated here. Any variable added
					// after it needs isFirstVar set to false.
					AppendVariable(builder, isFirstVar, sort.ToString());
				}
			}	
		}
		
        void AppendVariable(StringBuilder builder, bool isFirstVar, string keyVal)
		{
			// The first query variable gets "?" and every later one gets "&".
			if (isFirstVar)
			{
                builder.Append("?");
			}
			else
			{
                builder.Append("&");
			}
			
            builder.Append(keyVal);
		}
	}
}
