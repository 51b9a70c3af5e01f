namespace Torrotec.Framework
{
    /// <summary>
    /// Specifies a database column as required, this does not indicate a database CONSTRAIN, instead it means the database framework 
    /// will try to prevent the insertion of a new row if one of the columns is NULL
    /// </summary>
    public class RequiredProperty
    {
        public RequiredProperty()
        {
            
        }

        /// <summary>
        /// Any non-null value passes, including an empty string or zero. Only null fails.
        /// </summary>
        public bool IsObjectSet(object newValue)
        {
            if (newValue == null)
            {
                return false;
            }

            return true;
        }
    }
}
