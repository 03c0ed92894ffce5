/*
 * A selectable filter entry whose id, name and selection flag are set through the constructor,
 * with a border thickness derived from the selection flag.
 */
namespace JuryApp.Core.Models
{
    public class Filter
    {
        public bool IsSelected { get; set; }

        public int FilterId { get; set; }

        public string FilterName { get; set; }

        /// <summary>
        /// Yields 1 when IsSelected is true and 0 otherwise; it is recomputed on every read.
        /// </summary>
        public int BorderThickness
        {
            get
            {
                if (IsSelected)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public Filter(int filterId, string filterName, bool isSelected = false)
        {
            this.FilterId = filterId;
            this.FilterName = filterName;
            this.IsSelected = isSelected;
        }
    }
}
