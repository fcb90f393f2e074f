using System;
using System.IO;
using System.Linq;
using ALVATIA.Map;
using ALVATIA.Models;
using OMN2Core.GPX;
using OMN3.ViewModels;
using TelreTra.Utils;

namespace RENVAVAN.ViewModels
{
    public class GpxFile : GMItem, BaseGpxFile
    {        
        private string fileName;
        private string id;
        private bool showOnMap;
        private bool isLoading;
        private GPX gpx;
        private LineStyle colorLine;

        /// <summary>
        /// Id and IsLoading are write-only; their values are read back only through DisplayedImage.
        /// </summary>
        public string FileName { get => this.fileName; set => this.fileName = value; }
        public string Id { set => this.id = value; }
        public override bool ShowOnMap { get => this.showOnMap; set => this.showOnMap = value; }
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

        /// <summary>
        /// A new, empty GPX file of that name.
        /// </summary>
        public GpxFile(string aName)
        {
            Name = aName;
        }

        public GpxFile(GPX aGpx)
        {
            Gpx = aGpx;
            Name = aGpx.name;
            FileName = aGpx.FileName;
        }

        public override TreeNodeType NodeType => TreeNodeType.Gpx;

        /// <summary>
        /// The GPX document, read from the file when first asked for, or new and empty when the
        /// file does not exist yet.
        /// </summary>
        public GPX Gpx
        {
            get
            {
                if (gpx == null)
                    Gpx = File.Exists(FileName) ? GPX.LoadFile(FileName) : new GPX { name = Name, FileName = FileName }.InitAfterAssignment();
                return gpx;
            }
            set
            {
                gpx = value;
                Children = new DirtyCollection<TreeViewItemBase> { value };
            }
        }

        public DirtyCollection<Track> Tracks => Gpx.Tracks;

        /// <summary>
        /// The line style the file's tracks are drawn with; the first track's own until one is set.
        /// </summary>
        public LineStyle ColorLine { get => colorLine ?? Gpx.Track?.LineStyle; set => colorLine = value; }

        public GpxBounds Bounds => new GpxBounds(Gpx.Waypoints.Concat(Gpx.RoutePoints).Concat(Gpx.TrackPoints));

        /// <summary>
        /// The folder the file is in; null at the top level.
        /// </summary>
        public GpxFolder GmParent { get => Parent as GpxFolder; set => Parent = value; }

        /// <summary>
        /// The datum the file's positions are in.
        /// </summary>
        public string Srs { get; set; }

        public string ImportedFromPath { get; set; }

        /// <summary>
        /// Marks the document with the current time.
        /// </summary>
        public void AttachDateTimeStamp()
        {
            if (Gpx.metadata == null)
                Gpx.metadata = new metadata();
            Gpx.metadata.time = DateTime.UtcNow;
            Gpx.metadata.timeSpecified = true;
        }
    }
}
