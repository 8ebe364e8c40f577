/*
 * Turns a resource into a share link whose query string carries its title, URI and type, then
 * hands that link with the title to the share provider.
 */
using System;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Services
{
    public class ShareService : IShareService
    {
        private readonly IShareProvider shareProvider;

        private const string ShareBaseUrl = "http://share.example";

        public ShareService(IShareProvider shareProvider)
        {
            this.shareProvider = shareProvider;
        }

        public Task ShareResource(Resource resource)
        {
            // EscapeDataString percent-encodes each value, so a title like "A&B" becomes "A%26B"
            // and cannot break the query.
            var shareUrl = string.Format("{0}/Share?title={1}&url={2}&type={3}",
                ShareBaseUrl,
                Uri.EscapeDataString(resource.Title),
                Uri.EscapeDataString(resource.Uri),
                Uri.EscapeDataString(resource.Type.ToString()));

            return this.shareProvider.ShareUrl(resource.Title, shareUrl);
        }
    }
}
