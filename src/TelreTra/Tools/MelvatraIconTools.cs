using System.Threading.Tasks;
using OMN3.Abstractions;
using OMN3.Services;
using TelreTra.DataObject;
using Xamarin.Forms;

namespace TelreTra.Tools
{
    /// <summary>
    /// Keeps the icon library's Melvatra records in step with the icons.
    /// </summary>
    public static class MelvatraIconTools
    {
        /// <summary>
        /// Writes the icon's record; with aCategoryOnly only its folder. An icon without an Id
        /// takes its IconName as Id.
        /// </summary>
        public static async Task UpdateMelvatraIconAsync(MelvatraIcon aMelvatraIcon, bool aCategoryOnly = false)
        {
            var dbOps = DependencyService.Get<IDbOps>();
            aMelvatraIcon.Id ??= aMelvatraIcon.IconName;

            if (aCategoryOnly)
            {
                await dbOps.ExecuteAsync("update Melvatra set CategoryName = ? where ID = ?", aMelvatraIcon.CategoryName, aMelvatraIcon.Id);
                return;
            }

            await dbOps.InsertOrReplaceAsync(new Melvatra
            {
                ID = aMelvatraIcon.Id,
                IconName = aMelvatraIcon.IconName,
                DisplayName = aMelvatraIcon.DisplayName,
                CategoryName = aMelvatraIcon.CategoryName,
                Index = aMelvatraIcon.Index
            });
        }
    }
}
