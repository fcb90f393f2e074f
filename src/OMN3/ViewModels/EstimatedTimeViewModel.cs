/*
 * Keeps the estimated-time profiles in a static collection and picks one of them, by name, as
 * EstimatedTime.Selected. Load takes the name from StaticSettings, and the setter stores the
 * chosen profile's name both locally and in the settings; both then re-run the selection. The
 * local table is read only while the collection is empty. When the table yields nothing, the
 * collection is filled from ';'-separated profile text instead. SaveAll rewrites the whole table
 * from the collection.
 */
using Microsoft.WindowsAzure.MobileServices;
using TelreTra.DataObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMN3.Abstractions;
using OMN3.Data;
using OMN3.Util;
using Xamarin.Forms;
using OMN2Core.Services;

namespace OMN3.ViewModels
{
    public static class EstimatedTimeViewModel
    {
        /// <summary>
        /// Empty until the profile setter loads the profiles from the local table.
        /// </summary>
        public static ObservableCollection<EstimatedTime> EstimatedTimes = new ObservableCollection<EstimatedTime>();

        //default 
        private static string _selectedEstimatedTimeProfile = "[Quick Estimate]";
        /// <summary>
        /// Setter only; value must not be null, since its Name is read before anything else. The
        /// settings are written before the reselection, so the name persists even if the read
        /// fails.
        /// </summary>
        public static EstimatedTime SelectedEstimatedTimeProfile { set {
                _selectedEstimatedTimeProfile = value.Name;
                StaticSettings.SelectedEstimatedTimeProfile = value.Name;
                // The returned task is not awaited, so Selected may change after the setter has
                // returned.
                SetSelectedEstimatedTimeProfile();
            }
        }
        /// <summary>
        /// The profiles, read from the local table or else the defaults, with the one the settings
        /// name chosen.
        /// </summary>
        public static Task Load()
        {
            _selectedEstimatedTimeProfile = StaticSettings.SelectedEstimatedTimeProfile;
            return SetSelectedEstimatedTimeProfile();
        }

        /// <summary>
        /// The profile times are estimated with; in the running program the profiles are read the
        /// first time it is asked for.
        /// </summary>
        public static EstimatedTime Current
        {
            get
            {
                // Wait blocks the calling thread until the read and selection finish; with no
                // SharedApp the current Selected is returned as is, possibly null.
                if (EstimatedTime.Selected == null && App.SharedApp != null)
                    Load().Wait();
                return EstimatedTime.Selected;
            }
        }

        /// <summary>
        /// Keeps the profiles in the local table in place of those kept before.
        /// </summary>
        public static async Task SaveAll()
        {
            var dbOps = DependencyService.Get<IDbOps>();
            // Creating the table first lets the delete below succeed on the very first save.
            await dbOps.ExecuteAsync($"create table if not exists \"{EstimatedTime.LocalTableName}\" (Id varchar primary key, Name varchar, Speed float, Ascent float, Descent float, Unit integer)");
            // Every stored row goes before the current profiles are inserted one by one, with Unit
            // stored as its integer value.
            await dbOps.ExecuteAsync($"delete from \"{EstimatedTime.LocalTableName}\"");
            foreach (var profile in EstimatedTimes)
                await dbOps.ExecuteAsync($"insert into \"{EstimatedTime.LocalTableName}\" (Id, Name, Speed, Ascent, Descent, Unit) values (?, ?, ?, ?, ?, ?)",
                    profile.Id, profile.Name, profile.Speed, profile.Ascent, profile.Descent, (int)profile.Unit);
        }

        /// <summary>
        /// Selected is chosen once the profiles are read.
        /// </summary>
        private static async Task SetSelectedEstimatedTimeProfile()
        {
            try
            {
                // Only an empty collection triggers a read, so later calls reuse the loaded
                // profiles and only re-pick the selection.
                if (EstimatedTimes.Count == 0)
                {
                    var estimatedTimeRepo = new Repository<EstimatedTime>();
                    var estimatedTimes = await estimatedTimeRepo.ReadAll(EstimatedTime.LocalTableName, EstimatedTimeDataLoaderStatus.EstimatedTimesLoaded);
                    EstimatedTimes = new ObservableCollection<EstimatedTime>(estimatedTimes);

                }

                if (EstimatedTimes.Count > 0)
                {
                    // Example: with no profile named "[Quick Estimate]", the first profile is
                    // chosen. Single throws when two profiles share the name; the catch below logs
                    // it and Selected keeps its previous value.
                    if (EstimatedTimes.Any(i => i.Name == _selectedEstimatedTimeProfile))
                        EstimatedTime.Selected = EstimatedTimes.Single(i => i.Name == _selectedEstimatedTimeProfile);
                    else EstimatedTime.Selected = EstimatedTimes[0];
                }
                else
                {
                    // The table had no profiles, so defaults fill the same collection and the name
                    // is matched the same way, falling back to the first default.
                    await DefaultValues(EstimatedTimes);
                    EstimatedTime.Selected = EstimatedTimes.FirstOrDefault(i => i.Name == _selectedEstimatedTimeProfile) ?? EstimatedTimes.FirstOrDefault();
                }
            }
            catch(Exception e)
            {
					// Any failure is logged at Info severity and swallowed, leaving Selected as it
					// was, possibly null.
					Logger.Log(e.Message, "", "EstimatedTimeViewModel.SetSelectedEstimatedTimeProfile()", Logger.LogSeverity.Info);
            }
        }

        /// <summary>
        /// Takes the profile text from the record read for the collection's first id, or from the
        /// DefaultEstimates embedded resource when no record comes back. Each entry is then
        /// replaced by the stored local profile for its id when one exists.
        /// </summary>
        private static async Task DefaultValues(ObservableCollection<EstimatedTime> tEstimatedTimes)
        {
            // Default first select

            string id = EstimatedTimes.Select(i => i.Id).FirstOrDefault();

            Repository<EstimatedTime> estimatedTimeRepo = new Repository<EstimatedTime>();

            var result = await estimatedTimeRepo.Read(id, EstimatedTime.LocalTableName);

            var profilesText = result == null ? new FormsNotify().ReadTextFromEmbeddedResource("DefaultEstimates")
                : result.EstimatedTimes;

            string[] profileEntries = profilesText.Split(';');

            List<string> list = new List<string>();
            //Get all defaults
            foreach (string s in profileEntries)
            {
                // Empty pieces, such as the one after a trailing ';', are skipped.
                if (s != "")
                {
                    // The id is the text before the first ':'; for an entry "abc:..." the lookup
                    // uses "abc", and the entry text itself is kept when the lookup returns null.
                    string entryId = s.Split(':')[0];
                    EstimatedTime storedProfile = await GetEstimatedTime(entryId);
                    list.Add(storedProfile?.ToString() ?? s);
                }
            }

            // The collection is cleared only after every lookup has finished, so it is never left
            // half-built by an awaited read.
            tEstimatedTimes.Clear();
            foreach (string s in list)
            {
                tEstimatedTimes.Add(new EstimatedTime(s));
            }
        }

        /// <summary>
        /// Falls back to the first local record for unknown ids; null when the table is empty.
        /// </summary>
        static async Task<EstimatedTime> GetEstimatedTime(string aId)
        {
            Repository<EstimatedTimeDb> estimatedTimeRepo = new Repository<EstimatedTimeDb>();
            // The whole table is read again for every entry DefaultValues looks up.
            MobileServiceCollection<EstimatedTimeDb, EstimatedTimeDb> localRecords = await estimatedTimeRepo.ReadAll(EstimatedTime.LocalTableName, EstimatedTimeDataLoaderStatus.EstimatedTimesLoaded);

            EstimatedTimeDb localRecord = localRecords.FirstOrDefault(i => i.Id == aId);
            if (localRecord == null)
                localRecord = localRecords.FirstOrDefault();

            return localRecord == null ? null : new EstimatedTime(localRecord);
        }
    }
}
