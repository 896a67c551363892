/*
 * Converts DateTime values to and from a dictionary whose "value" entry is a "/Date(ms)/" string,
 * where ms counts milliseconds from the Unix epoch in UTC.
 */
namespace Assets.Sources.DatabaseServer.JsonFx
{
	using System;

	public class DateTimeConverter : JsonConverter
	{
		#region Methods

		public override bool CanConvert(Type t)
		{
			return t == typeof(System.DateTime);
		}

		public override System.Collections.Generic.Dictionary<string, object> WriteJson(Type type, object value)
		{
			var dateTime = (System.DateTime)value;
			var result = new System.Collections.Generic.Dictionary<string, object>();
			// The value is converted to UTC before its ticks are subtracted. For example,
			// 1970-01-01 00:00:01 UTC gives 10,000,000 ticks, which is "/Date(1000)/". The cast to
			// long drops any fraction of a millisecond.
			var posix = new System.DateTime(1970, 1, 1, 0, 0, 0);
			var posixTS = new System.TimeSpan(dateTime.ToUniversalTime().Ticks - posix.Ticks);
			var milliseconds = (long)(posixTS.TotalMilliseconds);
			result.Add("value", "/Date("+milliseconds+")/");
			return result;
		}

		public override object ReadJson(Type type, System.Collections.Generic.Dictionary<string, object> value)
		{
			// Takes the signed milliseconds, as in "/Date(-1000)/", and leaves out a time zone
			// offset after them, as in "/Date(1000+0100)/": the milliseconds are UTC already.
			var deserializeRegEx = new System.Text.RegularExpressions.Regex("-?\\d+");
			var numericPart = deserializeRegEx.Match(value["value"].ToString()).Value;
			var posix = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
			DateTime result;
			try
			{
				result = posix.AddMilliseconds(long.Parse(numericPart));
			}
			catch (System.ArgumentOutOfRangeException)
			{
				// A millisecond count that falls outside DateTime's range returns the epoch
				// instead of throwing.
				return posix;
			}
			return result;
		}

		#endregion Methods
	}
}
