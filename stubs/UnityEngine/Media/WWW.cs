// Stand-in for Unity's engine (UnityEngine.WWW): a web request; with a form it sends a real HTTP POST (form-urlencoded) in the background.
// A coroutine that yields it waits until it is done; the post and its result are printed (the result when the game first sees it done).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		private sealed class Result
		{
			internal string error;
			internal string status;
		}

		private static readonly HttpClient s_client = CreateClient();

		private string m_url;
		private Task<Result> m_request;
		private bool m_reported;

		public WWW(string url, WWWForm form)
		{
			if (url == null)
			{
				throw new ArgumentNullException("url");
			}
			m_url = url;

			List<KeyValuePair<string, string>> fields = form != null ? new List<KeyValuePair<string, string>>(form.fields) : new List<KeyValuePair<string, string>>();
			FormUrlEncodedContent content = new FormUrlEncodedContent(fields);
			string body = content.ReadAsStringAsync().Result;
			Console.WriteLine("[WWW] POST " + url + " " + body);

			m_request = Task.Run(() => Post(url, content));
		}

		#region Public
		public string error
		{
			get
			{
				Result result = Finished();
				return result != null ? result.error : null;
			}
		}

		public override bool keepWaiting
		{
			get { return Finished() == null; }
		}
		#endregion

		// the result once the request is over (printed the first time), else null
		private Result Finished()
		{
			if (!m_request.IsCompleted)
			{
				return null;
			}
			Result result = m_request.Result;
			if (!m_reported)
			{
				m_reported = true;
				if (result.error == null)
				{
					Console.WriteLine("[WWW] POST " + m_url + " -> " + result.status);
				}
				else
				{
					Console.WriteLine("[WWW] POST " + m_url + " failed: " + result.error);
				}
			}
			return result;
		}

		private static async Task<Result> Post(string url, HttpContent content)
		{
			Result result = new Result();
			try
			{
				using (HttpResponseMessage response = await s_client.PostAsync(url, content).ConfigureAwait(false))
				{
					result.status = (int)response.StatusCode + " " + response.ReasonPhrase;
					if (!response.IsSuccessStatusCode)
					{
						result.error = result.status;
					}
				}
			}
			catch (Exception e)
			{
				result.error = e.Message;
			}
			finally
			{
				content.Dispose();
			}
			return result;
		}

		private static HttpClient CreateClient()
		{
			HttpClient client = new HttpClient();
			client.Timeout = TimeSpan.FromSeconds(30);
			return client;
		}
	}
}
