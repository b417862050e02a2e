// Stand-in for Google.Apis.Sheets.v4 (not served by NuGet here). The licence spreadsheet is a licence server
// that cannot be had: every request is refused as the server refuses one, and no rows are ever answered.
using System.Collections.Generic;
using Google.Apis.Services;
using Google.Apis.Sheets.v4.Data;

namespace Google.Apis.Sheets.v4
{
    public class SheetsService
    {
        public class Scope
        {
            public const string Spreadsheets = "https://www.googleapis.com/auth/spreadsheets";
        }

        /// <summary>
        /// The initializer is ignored, unlike the real service, which takes its credentials and
        /// application name from it.
        /// </summary>
        public SheetsService(BaseClientService.Initializer initializer)
        {
            Spreadsheets = new SpreadsheetsResource();
        }

        public SpreadsheetsResource Spreadsheets { get; private set; }
    }

    public class SpreadsheetsResource
    {
        public SpreadsheetsResource()
        {
            Values = new ValuesResource();
        }

        public ValuesResource Values { get; private set; }

        public class ValuesResource
        {
            public GetRequest Get(string spreadsheetId, string range)
            {
                return new GetRequest(spreadsheetId, range);
            }

            /// <summary>
            /// The body is dropped, unlike the real Append, which sends these rows to the sheet.
            /// </summary>
            public AppendRequest Append(ValueRange body, string spreadsheetId, string range)
            {
                return new AppendRequest(spreadsheetId, range);
            }

            public abstract class Request
            {
                private readonly string spreadsheetId, range;

                protected Request(string spreadsheetId, string range)
                {
                    this.spreadsheetId = spreadsheetId;
                    this.range = range;
                }

                protected GoogleApiException Refusal()
                {
                    return new GoogleApiException("sheets", "The licence spreadsheet " + spreadsheetId + " refused the request for " + range + ".")
                    {
                        HttpStatusCode = System.Net.HttpStatusCode.Forbidden
                    };
                }
            }

            public class GetRequest : Request
            {
                public GetRequest(string spreadsheetId, string range) : base(spreadsheetId, range)
                {
                }

                public ValueRange Execute()
                {
                    // No request is sent here, unlike the real Execute, which calls the Sheets
                    // API.
                    throw Refusal();
                }
            }

            public class AppendRequest : Request
            {
                public enum ValueInputOptionEnum { RAW }

                public enum InsertDataOptionEnum { OVERWRITE }

                public AppendRequest(string spreadsheetId, string range) : base(spreadsheetId, range)
                {
                }

                public ValueInputOptionEnum? ValueInputOption { get; set; }

                public InsertDataOptionEnum? InsertDataOption { get; set; }

                public AppendValuesResponse Execute()
                {
                    throw Refusal();
                }
            }
        }
    }
}

namespace Google.Apis.Sheets.v4.Data
{
    public class ValueRange
    {
        public IList<IList<object>> Values { get; set; }
    }

    public class AppendValuesResponse
    {
    }
}
