using Microsoft.AppCenter.Analytics;
using RENVAVAN.Models;
using RENVAVAN.Services;
using RENVAVAN.Views;
using Xamarin.Forms;

namespace RENVAVAN.ViewModels
{
    public class GpxFile : GMItem
    {        
        private string fileName;
        private string id;
        private bool showOnMap;
        private bool isLoading;

        /// <summary>
        /// These properties are write-only; the values are read back only through DisplayedImage.
        /// </summary>
        public string FileName { set => this.fileName = value; }
        public string Id { set => this.id = value; }
        public bool ShowOnMap { set => this.showOnMap = value; }
        public bool IsLoading { set => this.isLoading = value; }

        public string DisplayedImage
        {
            get
            {
                // Loading takes precedence over the shown/hidden state, so a track that is loading
                // gets the loading icon whatever ShowOnMap holds.
                if (this.isLoading)
                {
                    return "loading2";
                }
                else
                {
                    return this.showOnMap ? "gpsnav" : "gpsnav2";
                }

            }
        }

        public GpxFile()
        {
        }      
    }
}
