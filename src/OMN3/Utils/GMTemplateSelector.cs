/*
 * Chooses a data template for each item a list shows, by the item's runtime type. The templates
 * come in through write-only properties before any item is laid out, and OnSelectTemplate then
 * only reads the stored fields.
 */
using ALVATIA.Map;
using OMN3.ViewModels;
using Xamarin.Forms;

namespace OMN3.Utils
{
    public partial class GMTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// A template left unset stays null, so items of its type then get no template.
        /// </summary>
        DataTemplate _folderTemplate;
        DataTemplate _fileTemplate;
        DataTemplate _trackTemplate;
        DataTemplate _contentTemplate;
        DataTemplate _trackSegmentTemplate;
        public DataTemplate FolderTemplate {
            set {
                _folderTemplate = value;
            }
        }
        public DataTemplate FileTemplate {
            set {
                _fileTemplate = value;
            }
        }
        public DataTemplate TrackTemplate {
            set {
                _trackTemplate = value;
            }
        }
        public DataTemplate ContentTemplate {
            set {
                _contentTemplate = value;
            }
        }
        public DataTemplate TrackSegmentTemplate {
            set {
                _trackSegmentTemplate = value;
            }
        }

        /// <summary>
        /// Folders, files, tracks and track segments each have their template; any other item is
        /// content.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Type patterns are tried from top to bottom, so an item matching two cases takes the
            // first one; a null item matches no case and gets the content template.
            switch (item)
            {
                case GpxFolder _:
                    return _folderTemplate;
                case RENVAVAN.ViewModels.GpxFile _:
                    return _fileTemplate;
                case Track _:
                    return _trackTemplate;
                case trkseg _:
                    return _trackSegmentTemplate;
                default:
                    return _contentTemplate;
            }
        }
    }
}
