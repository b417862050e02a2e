/*
 * Gates the application behind a per-machine activation: the constructor looks for File.txt in the
 * working directory and, if its first line carries this machine's MAC address XORed into a fixed
 * value, marks success and closes the window. Otherwise the user types a 12-character code, which
 * is looked up in a Google Sheet. An unclaimed code gets the MAC written into its row, and a new
 * File.txt is written and hidden. Closing the window without success shuts down the whole
 * application, so every path that should let the app continue sets success before calling Close.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;
using Google.Apis.Util.Store;

namespace excelapp
{
    public partial class License : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Read/write spreadsheet scope, which the append request in the code handler needs as well
        /// as the read.
        /// </summary>
        static string[] Scopes = { SheetsService.Scope.Spreadsheets };

        /// <summary>
        /// Hex MAC string filled by Get_MacAddress before the file check or the code handler use
        /// it.
        /// </summary>
        String MacAddress;
        /// <summary>
        /// Read by OnClosing to decide between a normal close and shutting the application down.
        /// </summary>
        bool success = false;
            
        public License()
        {
            InitializeComponent();

            Get_MacAddress();

            Console.Read();
            String SecretVar = "112358132134";

            try
            {
                string mac;
                // A missing file is caught below and leaves the window open for code entry.
                using (FileStream fstream = new FileStream(Environment.CurrentDirectory + "\\File.txt", FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(fstream, Encoding.ASCII)) { mac = sr.ReadLine(); }
                }
                if (mac!=null)
                {
                    // Expects the 12 random + 12 payload + 12 random hex layout that the code
                    // handler writes.
                    if (mac.Length == 36)
                    {
                        // Takes characters 12 to 23. With payload X = C ^ M written for constant C
                        // and MAC M, X ^ M gives back C, so the comparison only matches on the
                        // machine that wrote the file.
                        mac = mac.Substring(12, 12);
                        if ((Convert.ToInt64(mac, 16)^Convert.ToInt64(MacAddress, 16)).ToString("X") == SecretVar)
                        {
                            success = true;
                            // Runs after success is set, so OnClosing lets the close through.
                            this.Close();
                        } 
                    }
                }
                
            }
            catch (System.IO.FileNotFoundException) { }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Any close without success, including the user closing the window, ends the
            // application.
            if (success == true) base.OnClosing(e);
            else Application.Current.Shutdown();
        }

        /// <summary>
        /// `new` hides any inherited member of the same name.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) { if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(name)); }

        private void License_Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every edit but only acts at exactly 12 characters.
            if (License_Box.Text.Length == 12) {
                UserCredential credential;

                using (var stream = new FileStream("client_secret.json", FileMode.Open, FileAccess.Read))
                {
                    string credPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    credPath = Path.Combine(credPath, ".credentials/Dorlatro.Filter.License.json");

                    // Token is cached under the user's Personal folder and reused. .Result waits
                    // for authorization synchronously.
                    credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                        GoogleClientSecrets.Load(stream).Secrets,
                        Scopes,
                        "user",
                        CancellationToken.None,
                        new FileDataStore(credPath, true)).Result;
                }

                // Create Google Sheets API service.
                var service = new SheetsService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = "Google Sheets API"
                });

                // Define request parameters.
                String spreadsheetId = "YOUR_SPREADSHEET_ID";
                // Columns A to C per row: A is the code, B the MAC that claimed it, C the text
                // later stored in File.txt.
                String range = "Arkusz1!A1:C";
                SpreadsheetsResource.ValuesResource.GetRequest request = service.Spreadsheets.Values.Get(spreadsheetId, range);

                ValueRange response = request.Execute();
                IList<IList<Object>> values = response.Values;

                for (var x = 0; x < values.Count; x++)
                {
                    // A matching row needs column B, so a row with only the code counts as an
                    // invalid code.
                    if (values[x][0].ToString() == License_Box.Text)
                    {
                        if (values[x].Count == 1) DialogManager.ShowMessageAsync(this, "Błędny kod.", "");
                        else if (values[x][1].ToString() != "") DialogManager.ShowMessageAsync(this, "Kod zajęty.", "");
                        else
                        {

                            // Sheet rows are 1-based, so index 4 targets B5.
                            range = "Arkusz1!B" + (x+1).ToString();
                            SpreadsheetsResource.ValuesResource.AppendRequest.ValueInputOptionEnum valueInputOption = SpreadsheetsResource.ValuesResource.AppendRequest.ValueInputOptionEnum.RAW;
                            SpreadsheetsResource.ValuesResource.AppendRequest.InsertDataOptionEnum insertDataOption = SpreadsheetsResource.ValuesResource.AppendRequest.InsertDataOptionEnum.OVERWRITE;

                            ValueRange requestBody = new ValueRange();
                            // The single cell written is this machine's MAC.
                            var oblist = new List<object>() { MacAddress };
                            requestBody.Values = new List<IList<object>> { oblist };
                            SpreadsheetsResource.ValuesResource.AppendRequest spr = service.Spreadsheets.Values.Append(requestBody, spreadsheetId, range);
                            spr.ValueInputOption = valueInputOption;
                            spr.InsertDataOption = insertDataOption;
                            AppendValuesResponse responsex = spr.Execute();

                            using (FileStream fstream = new FileStream(Environment.CurrentDirectory + "\\File.txt", FileMode.OpenOrCreate))
                            {
                                using (StreamWriter sw = new StreamWriter(fstream, Encoding.ASCII))
                                {
                                    Random rnd = new Random();
                                    for (int i = 0; i < 12; i++) sw.Write(rnd.Next(0, 15).ToString("X"));
                                    // The same constant and XOR that the constructor checks,
                                    // placed between two 12-character random hex runs.
                                    sw.Write((Convert.ToInt64("112358132134", 16) ^ Convert.ToInt64(MacAddress, 16)).ToString("X"));
                                    for (int i = 0; i < 12; i++) sw.Write(rnd.Next(0, 15).ToString("X"));
                                    // The second line holds column C's text as UTF-8 Base64. The
                                    // constructor reads only the first line.
                                    sw.WriteLine("\n" + Convert.ToBase64String(Encoding.UTF8.GetBytes(values[x][2].ToString())));
                                }
                            }

                            FileInfo fileInfo = new FileInfo(Environment.CurrentDirectory + "\\File.txt");
                            // Replaces the file's attributes with Hidden alone.
                            fileInfo.Attributes = FileAttributes.Hidden;

                            success = true;
                            this.Close();
                        }
                        break;
                    }
                    // The break above skips this for a matching row, so the message appears only
                    // when no row matched.
                    if (x == values.Count - 1) DialogManager.ShowMessageAsync(this, "Błędny kod.", "");
                }
            }
        }

        private void Get_MacAddress()
        {
            // Keeps the first non-empty physical address in enumeration order, as hex digits
            // without separators.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            MacAddress = String.Empty;

            foreach (NetworkInterface adapter in nics)
            {
                if (MacAddress == String.Empty)
                {
                    MacAddress = adapter.GetPhysicalAddress().ToString();
                }
            }
        }
    }
}
