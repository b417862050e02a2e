/*
 * Backs up user-chosen files by zipping them and sending the archive to up to three destinations:
 * a default FTP server whose folders are picked through two combo boxes, an FTP server the user
 * types in, and an e-mail address. The constructor fills the operator list from the default
 * server's top-level folders. Picking an operator and typing the matching pass code fills the
 * client list from that operator's folder. Checkbox handlers only toggle which fields are enabled;
 * Backup_Click reads those fields, records which sends succeeded, and compares that with the
 * ticked boxes to report failed destinations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Resources;
using Ookii.Dialogs.Wpf;
using System.Net;
using System.IO;
using System.Configuration;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace excelapp
{
    /// <summary>
    /// Backup.xaml interaction logic
    /// </summary>
    public partial class Backup : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Pass code derived from the selected operator number; it is recomputed on each selection
        /// or pass-text change and compared with the Default_Pass text.
        /// </summary>
        int TargetCode;

        /// <summary>
        /// The operator list is filled only here, so if the listing fails it stays empty for the
        /// life of this window.
        /// </summary>
        public Backup()
        {
            InitializeComponent();

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://backup.example/Dorlatro_Backup/");
                request.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["FtpUser"], ConfigurationManager.AppSettings["FtpPassword"]);
                request.Method = System.Net.WebRequestMethods.Ftp.ListDirectory;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                StreamReader streamReader = new StreamReader(response.GetResponseStream());

                List<string> Directories = new List<string>();
                // Reading stops at the first null or empty line, which is taken as the end of the
                // listing.
                string subDirLine = streamReader.ReadLine();
                while (!string.IsNullOrEmpty(subDirLine))
                {
                    Directories.Add(subDirLine);
                    subDirLine = streamReader.ReadLine();
                }

                // Sorted before filtering so operators appear in order; names starting with '.'
                // are skipped, which drops entries such as '.' and '..' if the server lists them.
                Directories.Sort();
                for (int i = 0; i < Directories.Count; i++)
                {
                    if(Directories[i][0] != '.')
                        Operator_Code.Items.Add(Directories[i]);
                }
            }
            catch (WebException) //Operation cannot be actionned - network cable unplugged
            {
                System.Windows.MessageBox.Show("Wymagane połączenie z Internetem!", "Uwaga", MessageBoxButton.OK);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Enables the default-server inputs only while Default_Server is ticked; Backup_Click
        /// checks the box again before using them.
        /// </summary>
        private void Default_Server_Click(object sender, RoutedEventArgs e)
        {
            if (Default_Server.IsChecked == true)
            {
                Operator_Code.IsEnabled = true;
                Client.IsEnabled = true;
                Default_Pass.IsEnabled = true;
            }
            else
            {
                Operator_Code.IsEnabled = false;
                Client.IsEnabled = false;
                Default_Pass.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same toggle for the user-supplied server fields, driven by the Outside_Server checkbox.
        /// </summary>
        private void Custom_Server_Click(object sender, RoutedEventArgs e)
        {
            if (Outside_Server.IsChecked == true)
            {
                Custom_Server_Name.IsEnabled = true;
                Custom_Login.IsEnabled = true;
                Custom_Pass.IsEnabled = true;
            }
            else
            {
                Custom_Server_Name.IsEnabled = false;
                Custom_Login.IsEnabled = false;
                Custom_Pass.IsEnabled = false;
            }
        }

        /// <summary>
        /// The address box is usable only while Send_Email is ticked.
        /// </summary>
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            if (Send_Email.IsChecked == true)
                Email.IsEnabled = true;
            else
                Email.IsEnabled = false;
        }

        /// <summary>
        /// The file dialog opens only when at least one destination is ticked; with none ticked the
        /// click does nothing.
        /// </summary>
        private void Backup_Click(object sender, RoutedEventArgs e) //Backs database up according to selected options
        {
            //Name
            string filename = DateTime.Now.ToShortDateString() + "_" + DateTime.Now.ToLongTimeString() + ".zip";
            // Time separators and spaces are replaced so the name can be used in file and FTP
            // paths; for example a long time of 14:05:09 becomes 14-05-09.
            filename = filename.Replace(':', '-');
            filename = filename.Replace(' ', '_');

            //Bool for give feedback to the user
            bool?[] results = new bool?[3] { false, false, false };

            //Bool for passed settings
            bool?[] conditions = new bool?[3] { Default_Server.IsChecked, Outside_Server.IsChecked, Send_Email.IsChecked };

            //If conditions met:
            if (Default_Server.IsChecked == true || Outside_Server.IsChecked == true || Send_Email.IsChecked == true)
            {
                //Choose file
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Multiselect = true;
                openFileDialog.ShowDialog();

                // FileNames is empty when the dialog is cancelled, so nothing is zipped or sent;
                // the dialog's return value is not used.
                if (//If file was chosen, go on
                    openFileDialog.FileNames.Length != 0)
                {
                    //Zip file and set zipped file path
                    string filezip = System.IO.Path.GetDirectoryName(openFileDialog.FileName) + "//" + filename;
                    // The archive is written next to the first selected file. An access error
                    // while saving ends the click before any send is tried.
                    try
                    {
                        using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                        {
                            foreach (string file in openFileDialog.FileNames)
                            {
                                // The second argument is the folder inside the archive, so every
                                // selected file is stored under a folder named after the zip file.
                                zip.AddFile(file, filename);
                            }
                            zip.Save(filezip);
                        }
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        System.Windows.MessageBox.Show("Błędna ścieżka dostępu do pliku.", "Niepowodzenie", MessageBoxButton.OK);
                        return;
                    }

                    //File sending
                    try
                    {
                        // One client serves both FTP uploads and its credentials are replaced
                        // before each. A WebException in the first upload skips the second upload
                        // and the e-mail, and all of them are then reported as failed.
                        using (WebClient client = new WebClient())
                        {
                            //Using external FTP
                            if (Outside_Server.IsChecked == true && Custom_Server_Name.Text != "" && Custom_Login.Text != "" && Custom_Pass.Text != "")
                            {
                                client.Credentials = new NetworkCredential(Custom_Login.Text, Custom_Pass.Text);
                                // The server text is used as a URL prefix with the file name
                                // appended directly, so it must end with a path separator.
                                client.UploadFile(Custom_Server_Name.Text + filename, WebRequestMethods.Ftp.UploadFile, filezip);
                                results[1] = true;
                            }

                            //Using default FTP
                            if (Default_Server.IsChecked == true && Operator_Code.SelectedItem != null && Client.SelectedItem != null)
                            {
                                // Uploads into the operator and client folders picked in the combo
                                // boxes; if either selection is missing, this destination counts
                                // as failed.
                                client.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["FtpUser"], ConfigurationManager.AppSettings["FtpPassword"]);
                                client.UploadFile("ftp://backup.example/Dorlatro_Backup/" + Operator_Code.SelectedItem.ToString() + "/" + Client.SelectedItem.ToString() + "/" + filename, WebRequestMethods.Ftp.UploadFile, filezip);
                                results[0] = true;
                            }
                        }

                        //Send E-Mail
                        if (Send_Email.IsChecked == true && Email.Text != "")
                        {

                            // Sends the archive as an attachment over port 587 with SSL and
                            // credentials from app settings; a malformed address in the Email box
                            // raises FormatException, which is caught below.
                            using (System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
                            using (System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient("smtp.gmail.com"))
                            {
                                mail.From = new System.Net.Mail.MailAddress("backup@mail.example");
                                mail.To.Add(Email.Text);
                                mail.Subject = "Dorlatro Backup";
                                mail.Body = "E-mail wygenerowano automatycznie, nie odpowiadaj na niego.";

                                mail.Attachments.Add(new System.Net.Mail.Attachment(filezip));

                                SmtpServer.Port = 587;
                                SmtpServer.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["SmtpUser"], ConfigurationManager.AppSettings["SmtpPassword"]);
                                SmtpServer.EnableSsl = true;

                                SmtpServer.Send(mail);
                            }

                            // Set only after Send returns, so a thrown SmtpException leaves e-mail
                            // marked as failed.
                            results[2] = true;
                        }

                        // Each results entry starts false and each conditions entry holds its
                        // checkbox state. An unticked destination therefore matches by default,
                        // and a ticked one matches only when its send finished. For example,
                        // ticking default FTP and e-mail with the e-mail failing gives results
                        // {true, false, false} against conditions {true, false, true}, so only the
                        // e-mail line is listed.
                        if (results[0] == conditions[0] && results[1] == conditions[1] && results[2] == conditions[2])
                        {
                            System.Windows.MessageBox.Show("Wykonano!", "Potwierdzenie", MessageBoxButton.OK);
                        }
                        else
                        {
                            string list = "";
                            if (results[0] != conditions[0])
                                list += "\n -domyślny FTP";
                            if (results[1] != conditions[1])
                                list += "\n -własny FTP";
                            if (results[2] != conditions[2])
                                list += "\n -e-mail";
                            System.Windows.MessageBox.Show("Nie udało się wykonać:" + list, "Niepowodzenie", MessageBoxButton.OK);
                        }
                    }
                    catch (WebException) //Operation cannot be actionned - network cable unplugged
                    {
                        // Builds the same failure list as the mismatch branch; destinations after
                        // the failing upload were never reached and are listed too.
                        string list = "";
                        if (results[0] != conditions[0])
                            list += "\n -domyślny FTP";
                        if (results[1] != conditions[1])
                            list += "\n -własny FTP";
                        if (results[2] != conditions[2])
                            list += "\n -e-mail";
                        System.Windows.MessageBox.Show("Nie udało się wykonać:" + list, "Niepowodzenie", MessageBoxButton.OK);
                    }
                    catch(Exception e2) when (e2 is FormatException || e2 is System.Net.Mail.SmtpException)//invalid email format or SMTP error
                    {
                        // Also lists any FTP destination that was ticked but skipped because its
                        // fields were empty.
                        string list = "";
                        if (results[0] != conditions[0])
                            list += "\n -domyślny FTP";
                        if (results[1] != conditions[1])
                            list += "\n -własny FTP";
                        if (results[2] != conditions[2])
                            list += "\n -e-mail";
                        System.Windows.MessageBox.Show("Nie udało się wykonać:" + list, "Niepowodzenie", MessageBoxButton.OK);
                    }

                    // Runs after the success path and all three catch blocks, so the local archive
                    // is removed whether the sends worked or not.
                    System.IO.File.Delete(filezip);
                }
            }
        }

        /// <summary>
        /// Refills Client for the selected operator only when Default_Pass holds the code derived
        /// here; otherwise Client stays empty.
        /// </summary>
        private void Operator_Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Client.Items.Clear();

            // The code is the product of the nonzero digits among the first nine characters of the
            // squared operator number. For example, operator 12345 squares to 152399025, and
            // 1·5·2·3·9·9·2·5 = 24300.
            TargetCode = Convert.ToInt32(Operator_Code.SelectedItem) * Convert.ToInt32(Operator_Code.SelectedItem);
            int TmpCode = 1;
            for (int i = 0; i < 9; i++)
            {
                // Subtracting 48 turns a digit character into its value; zeros are skipped so they
                // don't zero out the product.
                if (TargetCode.ToString().ToCharArray()[i] - 48 != 0) TmpCode *= (TargetCode.ToString().ToCharArray()[i] - 48);
            }
            TargetCode = TmpCode;

            if (Default_Pass.Text == TargetCode.ToString())
            {
                // Lists the selected operator's folder on the default server, skipping names that
                // start with '.' and stopping at the first empty line.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://backup.example/Dorlatro_Backup/" + Operator_Code.SelectedItem.ToString() + "/");
                request.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["FtpUser"], ConfigurationManager.AppSettings["FtpPassword"]);
                try
                {
                    request.Method = System.Net.WebRequestMethods.Ftp.ListDirectory;
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    StreamReader streamReader = new StreamReader(response.GetResponseStream());

                    string subDirLine = streamReader.ReadLine();
                    while (!string.IsNullOrEmpty(subDirLine))
                    {
                        if(subDirLine[0] != '.')
                            Client.Items.Add(subDirLine);
                        subDirLine = streamReader.ReadLine();
                    }
                }
                catch(WebException) //Operation cannot be actionned - network cable unplugged
                {
                    // Shown without awaiting, so the handler returns while the dialog is still
                    // open.
                    DialogManager.ShowMessageAsync(this, "Niepowodzenie", "Nie udało się wykonać polecenia!");
                }
            }
        }

        /// <summary>
        /// Re-runs the selection logic on every edit, so the client list fills once the typed text
        /// equals the derived code; that logic never reads its null arguments.
        /// </summary>
        private void DefaultPass_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Operator_Code.SelectedItem != null)
                Operator_Code_SelectionChanged(null, null);
        }
    }
}
