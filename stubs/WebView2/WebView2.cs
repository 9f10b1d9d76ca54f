// A plain stand-in for the WebView2 browser control (Microsoft.Web.WebView2), which needs the Edge
// runtime of Windows and cannot run here. It renders nothing: Navigate raises NavigationStarting
// for the address and for each redirect it follows with an HTTP client, so a sign-in page that
// redirects at once reaches the program's redirect address. Only the members the program calls.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null)
        {
            return Task.FromResult(new CoreWebView2Environment());
        }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2
    {
        private readonly WinForms.WebView2 _owner;

        internal CoreWebView2(WinForms.WebView2 owner)
        {
            _owner = owner;
        }

        public async void Navigate(string uri)
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var address = new Uri(uri);
                while (address != null)
                {
                    var args = new CoreWebView2NavigationStartingEventArgs(address.AbsoluteUri);
                    _owner.RaiseNavigationStarting(args);
                    if (args.Cancel || (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps))
                    {
                        return;
                    }
                    using (var response = await client.GetAsync(address))
                    {
                        var location = response.Headers.Location;
                        address = (int)response.StatusCode / 100 == 3 && location != null ? new Uri(address, location) : null;
                        if (address == null)
                        {
                            _owner.Text = await response.Content.ReadAsStringAsync();
                        }
                    }
                }
            }
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            CoreWebView2 = new CoreWebView2(this);
            return Task.CompletedTask;
        }

        internal void RaiseNavigationStarting(CoreWebView2NavigationStartingEventArgs args)
        {
            NavigationStarting?.Invoke(this, args);
        }
    }
}
