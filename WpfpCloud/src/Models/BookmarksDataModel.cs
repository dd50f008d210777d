/*
 * A saved bookmark as GetBookmarks reads it; Created is in local time.
 */
using System;

namespace WpfpCloud.Models
{
    public class BookmarksDataModel
    {
        public string Link { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; set; }
    }
}
