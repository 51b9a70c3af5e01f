/*
 * Builds the paging part of a query string from a page number and a page size. A value below 1,
 * including the default of -1, leaves its part out.
 */
using System.Text;

namespace JsonApi.Query
{
	public class Paging
	{
        private const string pageNumberQueryFormat = "page[number]=";
        private const string pageSizeQueryFormat = "page[size]=";

        private StringBuilder stringBuilder = new StringBuilder();

		private int pageNumber = -1; //starting from 1 according to the spec.
		private int pageSize = -1;

		public Paging(int pageNumber, int pageSize)
		{	        
            this.pageNumber = pageNumber;
			this.pageSize = pageSize;
		}

		public Paging()
		{
		}

		public int PageNumber
		{
			get { return pageNumber; }
            set { pageNumber = value; }
		}

		public int PageSize
		{
            get { return pageSize; }
            set { pageSize = value; }
		}

		public override string ToString()
		{
            // The builder is a field reused on every call, so it is emptied first to keep earlier
            // output out of the result.
            stringBuilder.Clear();

			if (pageNumber > 0)
			{
				stringBuilder.Append(pageNumberQueryFormat);
				stringBuilder.Append(pageNumber);
			}

			if (pageSize > 0)
			{
				// Example: Paging(2, 10) gives "page[number]=2&page[size]=10"; Paging(0, 10) gives
				// "page[size]=10" with no leading ampersand; Paging() gives an empty string.
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append("&");
				}

				stringBuilder.Append(pageSizeQueryFormat);
				stringBuilder.Append(pageSize);
			}

			return stringBuilder.ToString();
		}
	}
}
