/*
 * A List<T> whose ToString joins the text of its non-null items with a configurable separator,
 * which defaults to a newline.
 */
using System.Collections.Generic;

namespace IXVEVO.EnterpriseServices.Settings
{
    public class ObjectList<T> : List<T>, IObjectList<T>
    {
        protected string m_ToStringSeperator = "\n";


        public ObjectList()
            : base()
        { }


        public ObjectList(IEnumerable<T> collection)
            : base(collection)
        { }

        public ObjectList(int initialSize)
            : base(initialSize)
        {}

        public virtual string ToStringSeperator
        {
            get
            {
                return m_ToStringSeperator;
            }

            set
            {
                // A null or empty separator resets it to "\n".
                m_ToStringSeperator = string.IsNullOrEmpty(value) ? "\n" : value;
            }
        }


        /// <summary>
        /// Null items are skipped, and they add no separator. For example, [a, null, b] gives
        /// "a\nb", and an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var result = string.Empty;

            foreach (var item in this)
            {
                if (item == null)
                {
                    continue;
                }

                if (result.Length > 0)
                {
                    result += ToStringSeperator;
                }

                if (item != null)
                {
                    result += item.ToString();
                }
            }

            return result;
        }
    }
}
