/*
 * A contact as GetContacts reads it. Teamid holds the library's id for every contact type.
 */
using WpfpCloud.Helpers.Enums;

namespace WpfpCloud.Models
{
    public class ContactsModel
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public ContactTypeEnum ContactType { get; set; }
        public ulong Teamid { get; set; }
    }
}
