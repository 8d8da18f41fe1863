/*
 * Stream extensions that turn a response body into a result. JSON goes through
 * DataContractJsonSerializer, RSS becomes a NewsResponse, and an HTML page becomes a
 * NewsItemResponse via HtmlDeserializer, using a base URL for relative image sources. Each throws
 * ArgumentNullException on a null stream.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	public static class Extensions
	{
		public static T JsonDeserialize<T>(this Stream stream) where T : class
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			var serializer = new DataContractJsonSerializer(typeof (T));
			// The as cast yields null rather than throwing when the deserialized object is not a
			// T.
			return serializer.ReadObject(stream) as T;
		}


		public static NewsResponse RssDeserialize(this Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			var items = new RssDeserializer(stream).Deserialize();
			var response = new NewsResponse
			               	{
			               		Result = items
			               	};
			return response;
		}

		public static NewsItemResponse HtmlDeserialize(this Stream stream, string baseUrl)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			
			var item = new HtmlDeserializer(stream, baseUrl).Deserialize();
			var response = new NewsItemResponse
			{
				Result = item
			};
			return response;
		}
	}
}
