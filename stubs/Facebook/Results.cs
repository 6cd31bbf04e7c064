// Stand-in for the Facebook SDK: the result types its calls answer with.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	/// <summary>
	/// One Result class serves every call; RawResult serializes the added values; PostId stays
	/// null, unlike the SDK's share result.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IPayResult : IResult { }

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult, IPayResult
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get { return values; } }
		public string PostId { get { return null; } }

		public string RawResult
		{
			get
			{
				Dictionary<string, object> raw = new Dictionary<string, object>(values);
				if (Error != null)
					raw["error"] = Error;
				if (Cancelled)
					raw["cancelled"] = true;
				return JsonSerializer.Serialize(raw);
			}
		}

		public void Add(string key, object value)
		{
			values[key] = value;
		}

		public override string ToString()
		{
			return RawResult;
		}
	}
}
