/*
 * Looks up a data reader by content type. The constructor indexes the given readers by
 * ContentType, ignoring case, and Find passes the header through DataWriterProvider.ParseMediaType
 * before looking it up.
 */
namespace Assets.Sources.DatabaseServer.JsonFx
{
	using System;
	using System.Collections.Generic;

	public class DataReaderProvider : IDataReaderProvider
	{
		#region Constructors

		readonly IDictionary<string, IDataReader> ReadersByMime =
			new Dictionary<string, IDataReader>(StringComparer.OrdinalIgnoreCase);

		public DataReaderProvider(IEnumerable<IDataReader> readers)
		{
			if (readers != null)
			{
				foreach (IDataReader reader in readers)
				{
					if (!String.IsNullOrEmpty(reader.ContentType))
					{
						// A later reader with the same content type replaces an earlier one.
						// Readers with no content type are skipped.
						this.ReadersByMime[reader.ContentType] = reader;
					}
				}
			}
		}

		#endregion Constructors

		#region IDataReaderProvider Members

		public IDataReader Find(string contentTypeHeader)
		{
			string mime = DataWriterProvider.ParseMediaType(contentTypeHeader);
			if (ReadersByMime.ContainsKey(mime))
			{
				return ReadersByMime[mime];
			}
			return null;
		}

		#endregion IDataReaderProvider Members
	}
}
