/*
 * Keeps named lists of ValveConfigurationSettings as indented JSON files in a per-user folder, and
 * imports and exports NovoCon configuration CSV files that use ";" as the delimiter. Both CSV
 * methods use the same layout: four metadata rows (author, company, date, description), three
 * filler rows, a header row, and then one CSVConfiguration record for each configuration. Loading
 * converts each record with ToNovoConConfiguration, and saving fills each record with
 * FromNovoConConfiguration. Failures are logged and returned as null or -1. The settings readers
 * instead return empty lists.
 */
using Dorrevia.MiniScada.BusinessLogic.ValveConfiguration.Model;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using Dorrevia.MiniScada.Utilities.Logging;
using Newtonsoft.Json;

namespace Dorrevia.MiniScada.BusinessLogic.ValveConfiguration
{
    public class ValveConfigurationSettingsDataSource : IValveConfigurationSettingsDataSource
    {
        private readonly string _settingsFolder;

        public ValveConfigurationSettingsDataSource()
        {
            // The folder is ApplicationData\Dorrevia\NovoCon Configuration
            // Tool\ConfigurationSettings. It is created here, so that later reads and writes find
            // it in place.
            _settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Dorrevia",
                "NovoCon Configuration Tool",
                "ConfigurationSettings");

            if (!Directory.Exists(_settingsFolder))
            {
                Directory.CreateDirectory(_settingsFolder);
            }
        }

        #region IValveConfigurationSettingsDataSource Members

        public IList<string> GetSavedSettings()
        {
            try
            {
                // Returns names without the ".json" extension, so they can be passed straight to
                // GetSettings and SaveSettings, which add it back. Any I/O error gives an empty
                // list.
                return Directory.GetFiles(_settingsFolder, "*.json").Select(Path.GetFileNameWithoutExtension).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        public IList<ValveConfigurationSettings> GetSettings(string settingsName)
        {
            try
            {
                // A missing file, an unreadable file or malformed JSON all give an empty list.
                // SaveSettings therefore checks File.Exists to tell "no file" apart from
                // "unreadable".
                return
                    JsonConvert.DeserializeObject<List<ValveConfigurationSettings>>(
                        File.ReadAllText(Path.Combine(_settingsFolder, settingsName + ".json")));
            }
            catch
            {
                return new List<ValveConfigurationSettings>();
            }
        }

        public INovoConConfigurationFile LoadNovoConsConfiguration(string fileName, AssignKey assignKey)
        {
            // The list is created up front so that a file with no record rows still returns an
            // empty list rather than null.
            var configurationFile = new NovoConConfigurationFile
            {
                Configurations = new List<INovoConConfiguration>()
            };
            try
            {
                using (TextReader reader = File.OpenText(fileName))
                {
                    // Uses the current culture, so numbers read here must be in the same
                    // culture that SaveNovoConsConfiguration wrote them in.
                    var csv = new CsvReader(reader, CultureInfo.CurrentCulture);
                    csv.Configuration.Delimiter = ";";
                    csv.Configuration.HasHeaderRecord = false;
                    // Each metadata row holds a label in field 0 and the value in field 1. Rows 0
                    // to 3 are Author, Company, Date and Description, in the order
                    // SaveNovoConsConfiguration writes them.
                    for (int i = 0; i < 4; i++)
                    {
                        csv.Read();

                        if (i == 0)
                        {
                            configurationFile.Author = csv.GetField(1);
                        }
                        if (i == 3)
                        {
                            configurationFile.Description = csv.GetField(1);
                        }
                        if (i == 2)
                        {
                            // Read in the "d.MM.yyyy" form that SaveNovoConsConfiguration writes,
                            // for example "5.03.2024", whatever the machine's culture.
                            configurationFile.Date = DateTime.ParseExact(csv.GetField(1), "d.MM.yyyy", CultureInfo.InvariantCulture);
                        }
                        if (i == 1)
                        {
                            configurationFile.Company = csv.GetField(1);
                        }
                    }

                    // Pop 3 rows
                    csv.Read();
                    // The three rows skipped are the two separator-only rows and the fixed row of
                    // object codes. The row after them is the header.
                    csv.Read();
                    csv.Read();

                    // Turning the header on at this point makes GetRecords take the next row as
                    // the header. With these two handlers set to null, missing columns and
                    // unmatched header names stay at their default values instead of throwing.
                    csv.Configuration.HasHeaderRecord = true;
                    csv.Configuration.MissingFieldFound = null;
                    csv.Configuration.HeaderValidated = null;
                    // GetRecords reads lazily, so ToList reads all rows while the reader is still
                    // open.
                    List<CSVConfiguration> configurationRows = csv.GetRecords<CSVConfiguration>()?.ToList();

                    configurationRows.ForEach(r => configurationFile.Configurations.Add(r.ToNovoConConfiguration(assignKey)));
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed date or a missing file, discards the rows read
                // so far and returns null.
                configurationFile = null;
                Logger.ToLog(ex);
            }
            return configurationFile;
        }

        public int SaveNovoConsConfiguration(string fileName, INovoConConfigurationFile configurationFile)
        {
            // The count of configuration rows written, or -1 if writing fails.
            int count = 0;
            char separator = ';';

            try
            {
                using (TextWriter sw = new StreamWriter(fileName))
                {
                    var csv = new CsvWriter(sw, CultureInfo.CurrentCulture);
                    csv.Configuration.Delimiter = separator.ToString();
                    csv.Configuration.HasHeaderRecord = false;

                    // With quoting off, the ";" inside the text splits into real fields.
                    // "Author;x" is two fields, and 45 more separators make 47, the same number as
                    // a row of 46 separators.
                    csv.WriteField(string.Format("Author;{0}", configurationFile.Author) + new String(separator, 45), false);
                    csv.NextRecord();
                    csv.WriteField(string.Format("Company;{0}", configurationFile.Company) + new String(separator, 45), false);
                    csv.NextRecord();
                    // The date is written as "d.MM.yyyy", and LoadNovoConsConfiguration parses
                    // exactly that pattern.
                    csv.WriteField(string.Format("Date;{0}", configurationFile.Date.ToString("d.MM.yyyy")) + new String(separator, 45), false);
                    csv.NextRecord();
                    csv.WriteField(string.Format("Description;{0}", configurationFile.Description) + new String(separator, 45), false);
                    csv.NextRecord();
                    csv.WriteField(new String(separator, 46), false);
                    csv.NextRecord();
                    csv.WriteField(new String(separator, 46), false);
                    csv.NextRecord();
                    // This row is written verbatim, and LoadNovoConsConfiguration skips it.
                    csv.WriteField(
                        ";;;AV:7;MSV:5;MSV:3;AV:0;AV:30;AV:31;MSV:8;AV:4;BV:2;MSV:1;MSV:20;MSV:21;MSV:22;MSV:4;AV:5;" +
                        "MSV:6;MSV:7;MSV:9;MSV:10;MSV:23;MSV:24;MSV:25;MSV:26;MSV:27;MSV:12;MSV:13;BV:3;AV:35;AV:36;AV:37;AV:38;" +
                        "AV:39;AV:40;AV:43;MSV:14;MSV:15;MSV:41;MSV:42;MSV:43;MSV:44;AV:50;AV:51;AV:52;AV:53", false);
                    csv.NextRecord();
                    csv.Configuration.HasHeaderRecord = true;
                    // The header comes from the CSVConfiguration property names, which is what
                    // GetRecords matches on load.
                    csv.WriteHeader<CSVConfiguration>();
                    csv.NextRecord();

                    // Each configuration is copied into a new CSVConfiguration and written as one
                    // record, and the count goes up by one for each record.
                    configurationFile.Configurations.ToList().ForEach(i =>
                    {
                        var cfg = new CSVConfiguration();
                        cfg.FromNovoConConfiguration(i);

                        csv.WriteRecord(cfg);
                        csv.NextRecord();
                        count++;
                    });

                    // Pushes any buffered CSV output out before the using block disposes the
                    // writer.
                    csv.Flush();
                }
            }
            catch (Exception ex)
            {
                // Rows written before the failure may remain in the file. A null configurationFile
                // also ends up here.
                count = -1;
                Logger.ToLog(ex);
            }
            return count;
        }

        /// <summary>
        /// Merges into the settings already stored under this name. An entry with the same Model
        /// and Version replaces the old one, and any other entry is added. The whole list is then
        /// rewritten. A stored file that cannot be read is left as it is and false is returned.
        /// </summary>
        public bool SaveSettings(IList<ValveConfigurationSettings> settings, string settingsName)
        {
            string settingsFile = Path.Combine(_settingsFolder, settingsName + ".json");
            // An empty list comes back both when there is no file and when the read fails, and it
            // is merged into and written out.
            var currentSettings = GetSettings(settingsName);
            // A file whose content is an empty JSON list also reads as empty, so it stops here and
            // is left unchanged.
            if (currentSettings.Count == 0 && File.Exists(settingsFile))
            {
                return false;
            }

            foreach (ValveConfigurationSettings setting in settings)
            {
                ValveConfigurationSettings valveConfigurationSettings =
                    currentSettings.SingleOrDefault(i => i.Model == setting.Model && i.Version == setting.Version);
                if (valveConfigurationSettings == null)
                {
                    currentSettings.Add(setting);
                }
                else
                {
                    int index = currentSettings.IndexOf(valveConfigurationSettings);
                    if (index != -1)
                    {
                        currentSettings[index] = setting;
                    }
                }
            }

            try
            {
                // The whole merged list replaces the file, and a write error returns false.
                File.WriteAllText(settingsFile,
                    JsonConvert.SerializeObject(currentSettings, Formatting.Indented));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
