/*
 * Main window of a WPF MahApps application that loads a semicolon-separated audit CSV, filters its
 * rows by card code and date range, and lists each payment split into a within-limit part and an
 * over-limit part, with running totals. The constructor shows a license dialog, builds the title
 * from File.txt, starts a timer that flashes the audit-name box, and sets up the comma-decimal
 * number format that parsing needs. ChooseFileButton parses every data row into all_data_List,
 * sorts it by timestamp and calls SearchButton. SearchButton rebuilds the list and totals from
 * that shared list, and the reset, date-shortcut and row-selection handlers adjust the filter
 * fields it reads.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Text;
using System.Dynamic;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.Timers;
using Ookii.Dialogs.Wpf;

namespace excelapp
{
    public partial class MainWindow : MetroWindow
    {
        private struct Additional_Data {
            /// <summary>
            /// One parsed CSV data row; amounts come from columns 6 (Pay), 5 (RealMoney), 7
            /// (Withdraw), 9 (FakeMoney) and 22 (Reload).
            /// </summary>
            public string CardID;
            public string WorkerID;
            public string DorlatroID;
            public string Category;
        }

        private struct Csv_Data
        {
            public string commandID;
            public string workerID;
            public string ID;
            public string IDDorlatro;
            public string Date;
            /// <summary>
            /// Date part only, used for date-range filtering and month grouping; TrueFullDate adds
            /// hour and minute and is used to sort rows chronologically.
            /// </summary>
            public DateTime TrueDate;
            public DateTime TrueFullDate;
            public int Category;
            public decimal RealMoney;
            public decimal Pay;
            public decimal Withdraw;
            public decimal FakeMoney;
            public decimal Reload;
        }

        /// <summary>
        /// Display row for ExcelList; members are properties because WPF data binding reads
        /// properties, not fields, and the amounts are preformatted strings.
        /// </summary>
        private struct ListItem
        {
            public string itemworkerID { get; set; }
            public string itemID { get; set; }
            public string itemIDDorlatro { get; set; }
            public string itemCategory { get; set; }
            public string itemDate { get; set; }
            public string itemPay { get; set; }
            public string itemPayOverLimit { get; set; }
            public string itemWithdraw { get; set; }
            public string itemReload { get; set; }
        }

        public MainWindow()
        {
            InitializeComponent();
            // The license dialog is shown modally before the title is built; an
            // InvalidOperationException from ShowDialog is swallowed so the window still opens.
            License lic = new License();
            try
            {
                lic.ShowDialog();
            }
            catch (InvalidOperationException)
            {
            }
            try
            {
                using (var file = new System.IO.FileStream(Environment.CurrentDirectory + @"\File.txt", FileMode.Open))
                using (var reader = new StreamReader(file, System.Text.Encoding.ASCII))
                {
                    // Reading the first line only advances the reader; the next statement replaces
                    // this title.
                    Title = reader.ReadLine();
                    // The second line is Base64 text decoded as UTF-8 and appended to the fixed
                    // title; malformed Base64 raises the FormatException handled below.
                    Title = "Filtr Audit Dorlatro - Licencja " + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadLine()));
                }
            }
            catch (System.FormatException)
            {
                var result = MessageBox.Show("Plik licencyjny uszkodzony!", "Uwaga", MessageBoxButton.OK);
                // A license file whose second line cannot be decoded is deleted before the window
                // closes.
                File.Delete(Environment.CurrentDirectory + @"\File.txt");
                Close();
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why Blink
            // routes its UI changes through the dispatcher.
            var blinking = new System.Timers.Timer();
            blinking.Interval = 500;
            blinking.Elapsed += Blink;
            blinking.Start();
            // Comma is the decimal separator because the amount parser in ChooseFileButton
            // rewrites '.' as ',' before calling decimal.Parse with this format.
            numberformat = new NumberFormatInfo();
            numberformat.NumberDecimalSeparator = ",";
        }

        /// <summary>
        /// Every 500 ms the flag flips, so an AuditName box holding empty text or the placeholder
        /// "Nazwa" alternates white and orange; once a real name is typed the callback forces the
        /// flag true and the box stays white.
        /// </summary>
        void Blink(object sender, EventArgs e)
        {
            blink_flag = !blink_flag;
            AuditName.BeginInvoke(() => {
            if (AuditName.Text != "" && AuditName.Text != "Nazwa")
                blink_flag = true;
            if (blink_flag)
                AuditName.Background = Brushes.White;
            else
                AuditName.Background = Brushes.Orange;
            }, DispatcherPriority.Background  );
        }

        /// <summary>
        /// Receives the card code of every data row read; SearchButton takes its distinct values as
        /// the card index for pay_limit, so every loaded card has a slot.
        /// </summary>
        private List<string> all_codes_list = new List<string>();
        private List<Additional_Data> additional_data_list = new List<Additional_Data>();
        /// <summary>
        /// Rows of the loaded file, sorted by TrueFullDate after loading; SearchButton relies on
        /// that order to carry each card's previous FakeMoney forward.
        /// </summary>
        private List<Csv_Data> all_data_List = new List<Csv_Data>();
        OpenFileDialog openFileDialog;
        NumberFormatInfo numberformat;
        private bool blink_flag = true;
        private Stopwatch stopwatch = new Stopwatch();
        
        /// <summary>
        /// The dialog result is not checked: a cancelled dialog leaves FileName empty, StreamReader
        /// then throws ArgumentException, and the empty catch at the end absorbs it after the
        /// fields below have already been reset.
        /// </summary>
        private void ChooseFileButton(object sender, RoutedEventArgs e)
        {
            openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Comma-separated values (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            openFileDialog.ShowDialog();
            bool header_read = false;
            AuditName.Text = "Nazwa";
            CardID.Text = "Kod karty";
            ExcelList.Items.Clear();
            all_data_List.Clear();

            DateToPicker.Text = "";
            DateFromPicker.Text = "";
            SumPay.Text = "0";
            SumWithdraw.Text = "0";
            SumReload.Text = "0";
            decimal sum_pay = 0;
            decimal sum_withdraw = 0;
            decimal sum_reload = 0;

            try
            {
                using (StreamReader file = new StreamReader(openFileDialog.FileName))
                {
                    while (!file.EndOfStream)
                    {
                        string line = file.ReadLine();
                        List<string> row = line.Split(';').ToList();
                        // The first line is taken as the header and skipped; only later lines are
                        // parsed.
                        if (header_read)
                        {
                            all_codes_list.Add(row[0]);
                            Csv_Data item = default(Csv_Data);
                            item.ID = row[0];
                            item.IDDorlatro = "";
                            item.Date = row[2];
                            // Column 2 is read by character position: 0–1 day, 3–4 month, 6–9
                            // year, and for TrueFullDate 11–12 hour and 14–15 minute; characters
                            // at other positions are ignored, and an impossible day or month makes
                            // DateTime throw ArgumentOutOfRangeException.
                            item.TrueDate = new DateTime(Int32.Parse(row[2][6].ToString() + row[2][7].ToString() + row[2][8].ToString() + row[2][9].ToString()), Int32.Parse(row[2][3].ToString() + row[2][4].ToString()), Int32.Parse(row[2][0].ToString() + row[2][1].ToString()));
                            item.TrueFullDate = new DateTime(Int32.Parse(row[2][6].ToString() + row[2][7].ToString() + row[2][8].ToString() + row[2][9].ToString()), Int32.Parse(row[2][3].ToString() + row[2][4].ToString()), Int32.Parse(row[2][0].ToString() + row[2][1].ToString()), Int32.Parse(row[2][11].ToString() + row[2][12].ToString()), Int32.Parse(row[2][14].ToString() + row[2][15].ToString()),0);
                            item.Category = Convert.ToInt16(row[1]);
                            item.commandID = row[4];
                            string amount_text = "";
                            // Each amount column is normalised the same way: leading '0'
                            // characters are dropped, '.' becomes ',', and a "0" is prefixed when
                            // the result is empty or starts with the separator. For example
                            // "0012.50" gives "12,50", "000.75" gives ",75" then "0,75", and
                            // "0000" gives "" then "0".
                            bool past_leading_zeros = false;

                            for (int i = 0; i < row[6].Length; i++)
                            {
                                // Only zeros before the first other character are skipped; once
                                // any other character is seen, later zeros are kept, so "0100.00"
                                // becomes "100,00".
                                if (row[6][i] != '0')
                                    past_leading_zeros = true;
                                if (past_leading_zeros)
                                {
                                    if (row[6][i] == '.')
                                        amount_text += ",";
                                    else
                                        amount_text += row[6][i];
                                }
                            }
                            if (amount_text == "" || amount_text[0] == ',')
                                amount_text = "0" + amount_text;

                            decimal pay = decimal.Parse(amount_text, numberformat);
                            item.Pay = pay;
                            sum_pay += pay;

                            amount_text = "";
                            past_leading_zeros = false;

                            for (int i = 0; i < row[5].Length; i++)
                            {
                                if (row[5][i] != '0')
                                    past_leading_zeros = true;
                                if (past_leading_zeros)
                                {
                                    if (row[5][i] == '.')
                                        amount_text += ",";
                                    else
                                        amount_text += row[5][i];
                                }
                            }
                            if (amount_text == "" || amount_text[0] == ',')
                                amount_text = "0" + amount_text;

                            item.RealMoney = decimal.Parse(amount_text, numberformat);

                            amount_text = "";
                            past_leading_zeros = false;

                            for (int i = 0; i < row[7].Length; i++)
                            {
                                if (row[7][i] != '0')
                                    past_leading_zeros = true;
                                if (past_leading_zeros)
                                {
                                    if (row[7][i] == '.')
                                        amount_text += ",";
                                    else
                                        amount_text += row[7][i];
                                }
                            }
                            if (amount_text == "" || amount_text[0] == ',')
                                amount_text = "0" + amount_text;

                            decimal withdraw = decimal.Parse(amount_text, numberformat);
                            item.Withdraw = withdraw;
                            sum_withdraw += withdraw;

                            amount_text = "";
                            past_leading_zeros = false;

                            for (int i = 0; i < row[9].Length; i++)
                            {
                                if (row[9][i] != '0')
                                    past_leading_zeros = true;
                                if (past_leading_zeros)
                                {
                                    if (row[9][i] == '.')
                                        amount_text += ",";
                                    else
                                        amount_text += row[9][i];
                                }
                            }
                            if (amount_text == "" || amount_text[0] == ',')
                                amount_text = "0" + amount_text;

                            item.FakeMoney = decimal.Parse(amount_text, numberformat);

                            amount_text = "";
                            past_leading_zeros = false;

                            // Column 22 is the highest index read, so a row with fewer than 23
                            // fields fails here with ArgumentOutOfRangeException from the List
                            // indexer.
                            for (int i = 0; i < row[22].Length; i++)
                            {
                                if (row[22][i] != '0')
                                    past_leading_zeros = true;
                                if (past_leading_zeros)
                                {
                                    if (row[22][i] == '.')
                                        amount_text += ",";
                                    else
                                        amount_text += row[22][i];
                                }
                            }
                            if (amount_text == "" || amount_text[0] == ',')
                                amount_text = "0" + amount_text;

                            decimal reload = decimal.Parse(amount_text, numberformat);
                            item.Reload = reload;
                            sum_reload += reload;

                            all_data_List.Add(item);
                            }
                        else
                            header_read = true;
                        }
                    // Chronological order by full timestamp is what lets SearchButton treat each
                    // card's previous row as the source of its limit.
                    all_data_List = all_data_List.OrderBy(o => o.TrueFullDate).ToList();
                    // Totals shown in the window come from this call; it rebuilds the list with
                    // the current (just reset) filters.
                    SearchButton(null, null);
                }
            }
            catch (IOException)
            {
                this.ShowMessageAsync("Plik w użyciu.", "Zamknij, proszę, wybrany plik");
            }
            catch (ArgumentOutOfRangeException) //row with too few columns
            {
                // A bad row discards everything parsed so far so that no partial file is
                // displayed.
                all_data_List.Clear();
                this.ShowMessageAsync("Błędny plik.", "Wiersz pliku ma za mało kolumn");
            }
            catch (ArgumentException)
            {

            }
        }

        /// <summary>
        /// Rebuilds ExcelList and the four totals from all_data_List using the CardID text and the
        /// two date pickers; the card filter matches when CardID equals the row's code or holds the
        /// placeholder "Kod karty" or is empty.
        /// </summary>
        private void SearchButton(object sender, RoutedEventArgs e)
        {
            decimal sum_pay = 0;
            decimal sum_withdraw = 0;
            decimal sum_pay_over_limit = 0;
            decimal sum_reload = 0;
            ExcelList.Items.Clear();
            SumPay.Text = "0";
            SumWithdraw.Text = "0";
            SumReload.Text = "0";
            List<DateTime> all_months = new List<DateTime>();
            try
            {
                // First pass collects the distinct first-of-month dates of matching rows, so each
                // row passing the same filter in the second pass has a month index.
                for (int i = 0; i < all_data_List.Count; i++)
                {
                    DateTime Date = all_data_List[i].TrueDate;
                    // TrueDate has no time part, so Date > From-1 day and Date < To+1 day make
                    // both picker dates inclusive; a null picker leaves that side unbounded.
                    bool in_date_range = (DateFromPicker.SelectedDate == null || Date > DateFromPicker.SelectedDate.Value.AddDays(-1)) && (DateToPicker.SelectedDate == null || Date < DateToPicker.SelectedDate.Value.AddDays(1));
                    if (((CardID.Text == all_data_List[i].ID || CardID.Text == "Kod karty") || CardID.Text == "") && in_date_range && !all_months.Contains(new DateTime(all_data_List[i].TrueDate.Year, all_data_List[i].TrueDate.Month, 1)))
                        all_months.Add(new DateTime(all_data_List[i].TrueDate.Year, all_data_List[i].TrueDate.Month, 1));
                }

                all_months.Sort();
                List<String> temporary_distinct_ids = all_codes_list.Distinct().ToList();
                // One limit per distinct card, starting at 0, so the first payment of a card with
                // FakeMoney 0 counts entirely as over limit.
                List<decimal> pay_limit = new List<decimal>();
                for (int i = 0; i < temporary_distinct_ids.Count; i++)
                {
                    pay_limit.Add(0);
                }
                decimal[,] pay_by_card_and_month = new decimal[temporary_distinct_ids.Count, all_months.Count];
                Array.Clear(pay_by_card_and_month, 0, pay_by_card_and_month.Length);

                for (int i = 0; i < all_data_List.Count; i++)
                {
                    // Rows whose code equals the ServiceCard text are left out of the list and all
                    // totals.
                    if (all_data_List[i].ID == ServiceCard.Text)
                        continue;
                    DateTime Date = all_data_List[i].TrueDate;
                    bool in_date_range = (DateFromPicker.SelectedDate == null || Date > DateFromPicker.SelectedDate.Value.AddDays(-1)) && (DateToPicker.SelectedDate == null || Date < DateToPicker.SelectedDate.Value.AddDays(1));
                    if (((CardID.Text == all_data_List[i].ID || CardID.Text == "Kod karty") || CardID.Text == "") && in_date_range)
                    {
                        var id_index = temporary_distinct_ids.IndexOf(all_data_List[i].ID);
                        var date_index = all_months.IndexOf(new DateTime(all_data_List[i].TrueDate.Year, all_data_List[i].TrueDate.Month, 1));
                        pay_by_card_and_month[id_index, date_index] += all_data_List[i].Pay;
                        // Command codes "10" and "11" are listed with zero pay and add nothing to
                        // the pay totals, though their withdraw and reload still count and they
                        // still update the card's limit below.
                        if (all_data_List[i].commandID == "10" || all_data_List[i].commandID == "11")
                        {
                            ExcelList.Items.Add(new ListItem {
                                itemworkerID = all_data_List[i].workerID,
                                itemID = all_data_List[i].ID,
                                itemIDDorlatro = all_data_List[i].IDDorlatro,
                                itemCategory = all_data_List[i].Category.ToString(),
                                itemDate = all_data_List[i].Date,
                                itemPayOverLimit = "0,00",
                                itemPay = "0,00",
                                itemWithdraw = all_data_List[i].Withdraw.ToString(),
                                itemReload = all_data_List[i].Reload.ToString()
                            });
                        }
                        else if (all_data_List[i].FakeMoney == 0)
                        {
                                // With FakeMoney 0 the payment is compared with the card's limit.
                                // Example: limit 5,00 and Pay 8,00 gives 3,00 ≥ 0, so the else
                                // branch shows 5,00 as pay and 3,00 over limit; Pay 4,00 gives
                                // −1,00 and is shown whole as pay.
                                if (all_data_List[i].Pay-pay_limit[id_index] < 0)
                                {
                                    ExcelList.Items.Add(new ListItem
                                    {
                                        itemworkerID = all_data_List[i].workerID,
                                        itemID = all_data_List[i].ID,
                                        itemIDDorlatro = all_data_List[i].IDDorlatro,
                                        itemCategory = all_data_List[i].Category.ToString(),
                                        itemDate = all_data_List[i].Date,
                                        itemPayOverLimit = "0,00",
                                        itemPay = all_data_List[i].Pay.ToString(),
                                        itemWithdraw = all_data_List[i].Withdraw.ToString(),
                                        itemReload = all_data_List[i].Reload.ToString()
                                    });
                                sum_pay += all_data_List[i].Pay;
                                }
                                else
                                {
                                    // Pay exactly equal to the limit also lands here, with an
                                    // over-limit part of 0.
                                    ExcelList.Items.Add(new ListItem
                                    {
                                        itemworkerID = all_data_List[i].workerID,
                                        itemID = all_data_List[i].ID,
                                        itemIDDorlatro = all_data_List[i].IDDorlatro,
                                        itemCategory = all_data_List[i].Category.ToString(),
                                        itemDate = all_data_List[i].Date,
                                        itemPayOverLimit = (all_data_List[i].Pay-pay_limit[id_index]).ToString(),
                                        itemPay = pay_limit[id_index].ToString(),
                                        itemWithdraw = all_data_List[i].Withdraw.ToString(),
                                        itemReload = all_data_List[i].Reload.ToString()
                                    });
                                sum_pay += pay_limit[id_index];
                                sum_pay_over_limit += all_data_List[i].Pay-pay_limit[id_index];
                                }
                        }
                        else
                        {
                                // Rows with nonzero FakeMoney are counted whole as pay with
                                // nothing over limit.
                                ExcelList.Items.Add(new ListItem
                                {
                                    itemworkerID = all_data_List[i].workerID,
                                    itemID = all_data_List[i].ID,
                                    itemIDDorlatro = all_data_List[i].IDDorlatro,
                                    itemCategory = all_data_List[i].Category.ToString(),
                                    itemDate = all_data_List[i].Date,
                                    itemPay = all_data_List[i].Pay.ToString(),
                                    itemPayOverLimit = "0,00",
                                    itemWithdraw = all_data_List[i].Withdraw.ToString(),
                                    itemReload = all_data_List[i].Reload.ToString()
                                });
                            sum_pay += all_data_List[i].Pay;
                        }
                        // Each processed row, of any branch, sets its card's limit to its own
                        // FakeMoney, so a payment is checked against the FakeMoney of the card's
                        // previous matching row in time order.
                        pay_limit[id_index] = all_data_List[i].FakeMoney;
                        sum_withdraw += all_data_List[i].Withdraw;
                        sum_reload += all_data_List[i].Reload;
                    }
                }
                SumPay.Text = sum_pay.ToString();
                SumPayOverLimit.Text = sum_pay_over_limit.ToString();
                SumWithdraw.Text = sum_withdraw.ToString();
                SumReload.Text = sum_reload.ToString();
            }
            catch (IOException)
            {
                this.ShowMessageAsync("Plik w użyciu.", "Zamknij, proszę, wybrany plik");
            }
            catch (NullReferenceException)
            {
                this.ShowMessageAsync("Brak danych.", "Załaduj plik z audytem");
            }
            catch (ArgumentException)
            {
                this.ShowMessageAsync("Brak danych.", "Załaduj plik z audytem");
            }
        }

        /// <summary>
        /// Puts the placeholders back and clears the date pickers, then reruns SearchButton so the
        /// list shows every card across all dates.
        /// </summary>
        private void ResetButton(object sender, RoutedEventArgs e)
        {
            CardID.Text = "Kod karty";
            AuditName.Text = "Nazwa";
            ExcelList.Items.Clear();
            DateToPicker.Text = "";
            DateFromPicker.Text = "";
            SumPay.Text = "0";
            SumWithdraw.Text = "0";
            SumReload.Text = "0";
            try
            {
                SearchButton(null, null);
            }
            catch (IOException)
            {
                this.ShowMessageAsync("Plik w użyciu.", "Zamknij, proszę, wybrany plik");
            }
            catch (NullReferenceException)
            {
                this.ShowMessageAsync("Brak danych.", "Załaduj plik z audytem");
            }
            catch (ArgumentException)
            {
                this.ShowMessageAsync("Brak danych.", "Załaduj plik z audytem");
            }
        }

        /// <summary>
        /// Selecting a list row copies its card code into the CardID filter, except for the value
        /// "CARD  ", which leaves the filter unchanged.
        /// </summary>
        private void ExcelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is a boxed ListItem struct, so it is tested through a nullable
            // cast rather than a plain reference cast.
            if ((ExcelList.SelectedItem as ListItem?).HasValue)
            {
                string card_id = (ExcelList.SelectedItem as ListItem?).Value.itemID;
                if (card_id != "CARD  ")
                    CardID.Text = card_id;
            }
        }

        private void InterpreterButton(object sender, RoutedEventArgs e)
        {
            Interpreter interpreter = new Interpreter();
            interpreter.ShowDialog();
        }

        /// <summary>
        /// Clears whichever text box gains focus; this removes placeholders such as "Kod karty",
        /// and also any filter text already typed.
        /// </summary>
        public void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtbox = (TextBox)sender;
            txtbox.Text = string.Empty;
        }

        /// <summary>
        /// Fills the pickers with the first and last day of the previous calendar month by stepping
        /// a day at a time until the month changes.
        /// </summary>
        private void DateLastMonthClick(object sender, RoutedEventArgs e)
        {
            DateTime today = System.DateTime.Today;
            // AddMonths clamps to the target month's last day (day 31 becomes 30 in a 30-day
            // month), so the result is always inside the previous month.
            today = today.AddMonths(-1);
            DateTime day = today;
            while (day.Month == today.Month)
            {
                // Walking back until the month changes overshoots by one day, which the next line
                // undoes to reach day 1; the forward walk below works the same way to reach the
                // last day.
                day = day.AddDays(-1);
            }
            day = day.AddDays(1);
            DateFromPicker.SelectedDate = day;
            while (day.Month == today.Month)
            {
                day = day.AddDays(1);
            }
            day = day.AddDays(-1);
            DateToPicker.SelectedDate = day;
        }

        /// <summary>
        /// Same day-stepping as DateLastMonthClick, but starting from today, giving the first and
        /// last day of the current month.
        /// </summary>
        private void DateThisMonthClick(object sender, RoutedEventArgs e)
        {
            DateTime today = System.DateTime.Today;
            DateTime day = today;
            while (day.Month == today.Month)
            {
                day = day.AddDays(-1);
            }
            day = day.AddDays(1);
            DateFromPicker.SelectedDate = day;
            day = today;
            while (day.Month == today.Month)
            {
                day = day.AddDays(1);
            }
            day = day.AddDays(-1);
            DateToPicker.SelectedDate = day;
        }

        /// <summary>
        /// Steps back a month at a time until the year changes, then forward one month to land in
        /// January of this year; day-stepping then finds January 1, and the same month plus 11
        /// gives December, whose last day is found by stepping forward.
        /// </summary>
        private void DateThisYearClick(object sender, RoutedEventArgs e)
        {
            DateTime today = System.DateTime.Today;
            DateTime day = today;
            while (day.Year == today.Year)
            {
                day = day.AddMonths(-1);
            }
            // Clamping in AddMonths can lower the day of month while stepping back, but the result
            // stays in January, which is all the day-stepping below needs.
            day = day.AddMonths(1);
            today = day;
            while (day.Month == today.Month)
            {
                day = day.AddDays(-1);
            }
            day = day.AddDays(1);
            DateFromPicker.SelectedDate = day;
            // today holds the January date found above, so adding 11 months lands in December of
            // the same year.
            today = today.AddMonths(11);
            day = today;
            while (day.Month == today.Month)
            {
                day = day.AddDays(1);
            }
            day = day.AddDays(-1);
            DateToPicker.SelectedDate = day;
        }
        /// <summary>
        /// Opens the backup window modally; this window waits until it is closed.
        /// </summary>
        private void Backup_Button(object sender, RoutedEventArgs e)
        {
            Backup backup = new Backup();
            backup.ShowDialog();
        }

    }
}
