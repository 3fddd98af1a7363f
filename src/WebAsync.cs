using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading.Tasks;

/// <summary>
/// Sends a REST request prepared by materialize on a worker thread and waits for it frame by frame,
/// at most req.Timeout milliseconds of real time. The REST events fire on the main thread.
/// </summary>
public class WebAsync {

	public static IEnumerator CheckForMissingURL (REST req, Action<string> callback) {
		int status = 0;
		string body = null;
		WebException failure = null;
		bool done = false;
		Task.Run (() => {
			try {
				using (HttpWebResponse res = (HttpWebResponse)req.webRequest.GetResponse ()) {
					status = (int)res.StatusCode;
					body = new StreamReader (res.GetResponseStream ()).ReadToEnd ();
				}
			} catch (WebException e) {
				HttpWebResponse res = e.Response as HttpWebResponse;
				if (res != null) {
					status = (int)res.StatusCode;
					body = new StreamReader (res.GetResponseStream ()).ReadToEnd ();
					res.Close ();
				} else {
					failure = e;
				}
			} catch (Exception e) {
				failure = new WebException (e.Message, e);
			}
			done = true;
		});

		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew ();
		while (!done && watch.ElapsedMilliseconds < req.Timeout) {
			yield return null;
		}

		if (!done) {
			req.webRequest.Abort ();
			req.errorMessage = "Request timed out";
			req.AsyncFailed (ConnectionFailedType.Timeout, req.errorMessage);
		} else if (failure != null) {
			req.errorMessage = failure.Message;
			req.AsyncFailed (failure.Status == WebExceptionStatus.Timeout ? ConnectionFailedType.Timeout : ConnectionFailedType.NoConnection, req.errorMessage);
		} else {
			req.StatusCode = status;
			req.Response = body;
			if (status >= 200 && status < 300) {
				req.AsyncComplete (status, body);
			} else {
				req.AsyncError (status, body);
			}
		}
		callback (req.errorMessage ?? body);
	}
}
