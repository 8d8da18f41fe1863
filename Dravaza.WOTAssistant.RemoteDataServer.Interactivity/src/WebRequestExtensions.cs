/*
 * Builds GET and POST WebRequests, runs them through the Begin/End asynchronous pattern and
 * reports only through callbacks. DoGetRequest or DoPostRequest creates a request and passes it to
 * onRequestReady; for POST the form body is written first. DoRequest then fetches the response of
 * such a request and hands its content to onResponse.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    /// <summary>
    /// Asynchronous HTTP calls of the proxy: the request is prepared here and handed on, and every
    /// failure goes to the error callback instead of being thrown.
    /// </summary>
    internal static class WebRequestExtensions
    {
        /// <summary>
        /// The POST body is declared as URL-encoded form fields, so writeParameters has to write it
        /// in that shape.
        /// </summary>
        private const string FormContentType = "application/x-www-form-urlencoded";

        public static void WriteParameters(this Stream stream, Func<string> parameters)
        {
            // The string is built only once the stream is ready, and it is encoded as UTF-8
            // without a byte order mark.
            byte[] data = Encoding.UTF8.GetBytes(parameters());
            stream.Write(data, 0, data.Length);
        }

        public static void DoGetRequest<TRequest>(this Uri uri, TRequest request, Action<TRequest, WebRequest> onRequestReady, Action<TRequest, Exception> onError)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(uri);
                webRequest.Method = "GET";
                // For GET, onRequestReady runs on the calling thread, and any exception it throws
                // is also routed to onError.
                onRequestReady(request, webRequest);
            }
            catch (Exception ex)
            {
                onError(request, ex);
            }
        }

        public static void DoPostRequest<TRequest>(this Uri uri, TRequest request, Action<Stream, TRequest> writeParameters, Action<TRequest, WebRequest> onRequestReady, Action<TRequest, Exception> onError)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(uri);
                webRequest.Method = "POST";
                webRequest.ContentType = FormContentType;
                // The callback runs later on another thread, out of reach of the outer catch. The
                // inner catch reports its failures, including those thrown by writeParameters or
                // onRequestReady.
                webRequest.BeginGetRequestStream(ar =>
                    {
                        try
                        {
                            // The request stream is closed before onRequestReady gets the request,
                            // so the body is complete before a response is asked for.
                            using (Stream stream = webRequest.EndGetRequestStream(ar))
                            {
                                writeParameters(stream, request);
                            }

                            onRequestReady(request, webRequest);
                        }
                        catch (Exception ex)
                        {
                            onError(request, ex);
                        }
                    }, null);
            }
            catch (Exception ex)
            {
                onError(request, ex);
            }
        }

        /// <summary>
        /// Reads the whole response as text of the given encoding and hands it on as a stream; a
        /// status other than success arrives as a WebException.
        /// </summary>
        public static void DoRequest(this WebRequest webRequest, Action<Stream> onResponse, Action<Exception> onError, Encoding encoding)
        {
            webRequest.BeginGetResponse(ar =>
                {
                    Stream content;
                    try
                    {
                        using (WebResponse response = webRequest.EndGetResponse(ar))
                        using (var reader = new StreamReader(response.GetResponseStream(), encoding))
                        {
                            // Decoding and then re-encoding with the same encoding gives a
                            // seekable copy that outlives the response, which closes when the
                            // using block ends.
                            content = new MemoryStream(encoding.GetBytes(reader.ReadToEnd()));
                        }
                    }
                    catch (Exception ex)
                    {
                        onError(ex);
                        return;
                    }

                    // onResponse runs outside the try, so its own exceptions do not reach onError.
                    // The stream is disposed when onResponse returns, so it must be read during
                    // that call.
                    using (content)
                    {
                        onResponse(content);
                    }
                }, null);
        }
    }
}
