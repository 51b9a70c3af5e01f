namespace Torrotec.Framework
{
    /// <summary>
    /// Specifies a database column as having a minimum and a maximum string length, this does not indicate a database CONSTRAIN, 
    /// instead it means the database framework  will try to prevent the insertion of a new row if the column string value length
    /// is not in range. One or another is optional.
    /// </summary>
    public class StringProperty
    {
        /// <summary>
        /// -1 means that side has no bound. A bound of 0 is a real limit.
        /// </summary>
        private readonly int minLength = -1;
        private readonly int maxLength = -1;

        public StringProperty(int minLength, int maxLength)
        {
            this.minLength = minLength;
            this.maxLength = maxLength;
        }

        /// <summary>
        /// Either attribute may be null, which leaves that side unbounded. For example, only
        /// MaxLength(20) gives a minimum of -1 and a maximum of 20.
        /// </summary>
        public StringProperty(MinLengthAttribute minLength, MaxLengthAttribute maxLength)
        {
            if (minLength == null)
            {
                this.minLength = -1;
            }
            else
            {
                this.minLength = minLength.Length; 
            }

            if (maxLength == null)
            {
                this.maxLength = -1;
            }
            else
            {
                this.maxLength = maxLength.Length;
            }
        }

        public int MinLength
        {
            get
            {
                return minLength;
            }
        }

        public int MaxLength
        {
            get
            {
                return maxLength;
            }
        }

        /// <summary>
        /// Null always passes, and so does any value when no minimum is set. A non-string value
        /// makes "as string" yield null, and reading Length then throws. With a minimum of 3, "ab"
        /// fails and "abc" passes.
        /// </summary>
        public bool IsMinimumLengthValid(object newValue)
        {
            if (minLength != -1)
            {
                if (newValue != null)
                {
                    if ((newValue as string).Length < minLength)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The bound is inclusive. With a maximum of 5, "abcde" passes and "abcdef" fails.
        /// </summary>
        public bool IsMaximumLengthValid(object newValue)
        {
            if (maxLength != -1)
            {
                if (newValue != null)
                {
                    if ((newValue as string).Length > maxLength)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
