// Replaces the rest of the Facebook SDK that src/Facebook names (IFacebookCallbackHandler, AccessToken)
// and stands in for the Facebook service behind the FB calls AndroidPackage makes (app request, link
// share, graph API post). Host-side: FB.nextRecipients are the friends picked in the next app request
// dialog (none picked cancels it); FB.nextError makes the next call answer with that error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	internal interface IFacebookCallbackHandler
	{
	}

	public class AccessToken
	{
	}

	public class FBResult : IAppRequestResult, IShareResult, IGraphResult
	{
		public string Error { get; internal set; }
		public IDictionary<string, object> ResultDictionary { get; internal set; } = new Dictionary<string, object> ();
		public string RawResult { get; internal set; } = string.Empty;
		public bool Cancelled { get; internal set; }
		public string PostId { get; internal set; }
		public string RequestID { get; internal set; }
		public IEnumerable<string> To { get; internal set; } = new string[0];
		public IList<object> ResultList { get; internal set; }
		public Texture2D Texture { get; internal set; }
	}

	public static class FB
	{
		public static List<string> nextRecipients = new List<string> ();
		public static string nextError;
		static int lastId;

		static FBResult Answer ()
		{
			var result = new FBResult { Error = nextError };
			nextError = null;
			if (result.Error != null)
				result.ResultDictionary ["error"] = result.Error;
			return result;
		}

		static FBResult Posted (FBResult result)
		{
			if (result.Error == null) {
				result.PostId = "post_" + ++lastId;
				result.ResultDictionary ["id"] = result.PostId;
				result.RawResult = "{\"id\":\"" + result.PostId + "\"}";
			}
			return result;
		}

		/// <summary>
		/// Unlike the SDK, which shows a request dialog and answers later, this calls back before
		/// it returns, with the picked friends, a cancel when none were picked, or the queued
		/// error.
		/// </summary>
		public static void AppRequest (string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			FBResult result = Answer ();
			List<string> picked = nextRecipients;
			nextRecipients = new List<string> ();
			if (result.Error == null && picked.Count == 0) {
				result.Cancelled = true;
				result.ResultDictionary ["cancelled"] = true;
			} else if (result.Error == null) {
				result.RequestID = "request_" + ++lastId;
				result.To = picked;
				result.ResultDictionary ["request"] = result.RequestID;
				result.ResultDictionary ["to"] = string.Join (",", picked);
			}
			Debug.Log ("FB.AppRequest " + title + ": " + string.Join (",", picked));
			callback (result);
		}

		public static void ShareLink (Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Debug.Log ("FB.ShareLink " + contentURL + " " + contentTitle);
			callback (Posted (Answer ()));
		}

		/// <summary>
		/// Unlike the SDK, no Graph request is sent: the callback runs at once, with a made-up post
		/// id or the queued error.
		/// </summary>
		public static void API (string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Debug.Log ("FB.API " + method + " " + query + " " + formData.data.Length + " bytes");
			callback (Posted (Answer ()));
		}
	}
}
