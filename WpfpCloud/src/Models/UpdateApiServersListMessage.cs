/*
 * Wraps one settable list of ApiServerModel values as a payload object.
 */
using System.Collections.Generic;

namespace WpfpCloud.Models
{
    public class UpdateApiServersListMessage
    {
        public List<ApiServerModel> ApiServersList { get; set; }
    }
}
