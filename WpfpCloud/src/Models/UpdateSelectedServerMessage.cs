/*
 * Wraps a single settable ApiServerModel, the selected server, as a payload.
 */
namespace WpfpCloud.Models
{
    public class UpdateSelectedServerMessage
    {
        public ApiServerModel SelectedServer { get; set; }
    }
}
