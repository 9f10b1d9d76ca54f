/*
 * Turns failures from web calls into message text for the user and shows that text in an error
 * dialog. EnsureSuccessStatusCode turns a non-success HttpResponseMessage into an
 * HttpProtocolException. TranslateException then maps that status, unwraps to a WebException and
 * maps its status, and for protocol errors falls back to the description parsed from the server's
 * XML body. TranslateLoginException gives a credentials message for authorization statuses and
 * otherwise defers to TranslateException; the two Report methods show either result in a message
 * box.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class ExceptionHelpers
    {
        private const string DefaultErrorMessage = "An unexpected error occurred.";

        /// <summary>
        /// Reads the whole body and returns the text of root/error/error-description. A missing
        /// response gives null. Any other failure also ends in the empty catch and gives null: a
        /// response that is not an HttpWebResponse, a body that is not XML, or a missing element.
        /// </summary>
        public static string GetServerErrorMessage(WebException e)
        {
            if (e.Response == null)
                return null;

            try
            {
                using (var responseStream = (e.Response as HttpWebResponse).GetResponseStream())
                using (var sr = new System.IO.StreamReader(responseStream))
                {
                    return XDocument.Parse(sr.ReadToEnd()).Root.Element("error").Element("error-description").Value;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Unwraps at most one level of each kind: a flattened AggregateException becomes its first
        /// inner exception, then an HttpRequestException becomes its inner exception. The result is
        /// null unless what remains is a WebException; an HttpRequestException wrapping an
        /// IOException, for example, gives null.
        /// </summary>
        public static WebException InnerWebException(Exception e)
        {
            if (e is AggregateException)
                e = (e as AggregateException).Flatten().InnerException;
            if (e is HttpRequestException)
                e = e.InnerException;

            return e as WebException;
        }

        /// <summary>
        /// Checks run in this order: the HttpProtocolException status, the WebException from
        /// InnerWebException, then TaskCanceledException. The last test looks at ex as passed, not
        /// at an unwrapped exception. Anything unmatched gives the default message.
        /// </summary>
        public static string TranslateException(Exception ex)
        {
            var errors = new StringBuilder();

            var protocolException = ex as HttpProtocolException;
            if (protocolException != null)
            {
                // Other statuses fall through, and since an HttpProtocolException carries no inner
                // exception, InnerWebException finds nothing and the result is the default
                // message.
                switch (protocolException.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                    case HttpStatusCode.Unauthorized:
                        return Resource.PageAccessDenied;

                    case HttpStatusCode.RequestEntityTooLarge:
                        return WebServiceClient.FileTooLargeErrorMessage;
                }
            }

            var webEx = InnerWebException(ex);

            if (webEx != null)
            {

                // Computed before the status switch; a protocol error with no status of its own
                // returns it.
                string serverMessage = GetServerErrorMessage(webEx);

                // A status not listed here leaves the switch and ends in the default message.
                switch (webEx.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.Timeout:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                    case WebExceptionStatus.UnknownError:
                        return Resource.ConnectionError;

                    // Protocol errors without a recognised HTTP status give the server's
                    // description, or fall through to the later checks and the default message.
                    case WebExceptionStatus.ProtocolError:
                        if (webEx.Response is HttpWebResponse)
                        {
                            switch ((webEx.Response as HttpWebResponse).StatusCode)
                            {
                                case HttpStatusCode.NotFound:
                                case HttpStatusCode.Unauthorized:
                                    return Resource.PageAccessDenied;

                                case HttpStatusCode.RequestEntityTooLarge:
                                    return WebServiceClient.FileTooLargeErrorMessage;

                                default:
                                    break;
                            }
                        }

                        if (serverMessage != null)
                            return serverMessage;
                        break;
                }
            }

            if (ex is System.Threading.Tasks.TaskCanceledException)
            {
                return Resource.ConnectionTimeout;
            }

            // errors is appended to only here, so this path returns the default message followed
            // by a line break.
            if (errors.Length == 0)
                errors.AppendLine(DefaultErrorMessage);

            return errors.ToString();
        }

        /// <summary>
        /// Only NotFound or Unauthorized on an HttpProtocolException give the credentials message;
        /// the same statuses inside a WebException go to TranslateException and give the
        /// page-access message.
        /// </summary>
        public static string TranslateLoginException(Exception ex)
        {
            bool IsAuthorizationStatusCode(HttpStatusCode statusCode)
            {
                return statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.NotFound;
            }

            var httpProtocolException = ex as HttpProtocolException;
            if (httpProtocolException != null && IsAuthorizationStatusCode(httpProtocolException.StatusCode))
            {
                return Resource.AuthenticationIncorrectUserInfo;
            }

            return TranslateException(ex);
        }

        public static void ReportException(Exception ex)
        {
            MessageBox.Show(TranslateException(ex), Resource.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void ReportLoginException(Exception ex)
        {
            MessageBox.Show(TranslateLoginException(ex), Resource.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void EnsureSuccessStatusCode(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpProtocolException(response);
            }
        }

        public class HttpProtocolException : Exception
        {
            public HttpStatusCode StatusCode { get; private set; }

            /// <summary>
            /// A 404 response, for example, gives the message "(404) Not Found": the numeric
            /// status, then the reason phrase.
            /// </summary>
            public HttpProtocolException(HttpResponseMessage response)
                : base(string.Format("({0}) {1}", (int)response.StatusCode, response.ReasonPhrase))
            {
                StatusCode = response.StatusCode;
            }
        }
    }
}
