using System.ComponentModel;

namespace TALMEVIO.PersonalPrint.Service.Services.UI
{
    /// <summary>
    /// Application-wide UI notifications: a change to one of the properties raises
    /// <see cref="PropertyChanged"/> with the property's name, so components such as the sidebar
    /// can re-render.
    /// </summary>
    public class NotifierService : INotifyPropertyChanged
    {
        private string? _language;
        private string? _topLevelPage;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The user's UI language, set when the general preferences change.
        /// </summary>
        public string? Language
        {
            get => _language;
            set => SetProperty(ref _language, value, nameof(Language));
        }

        /// <summary>
        /// The dashboard section currently shown ("printers", "jobs", "profile", ...).
        /// </summary>
        public string? TopLevelPage
        {
            get => _topLevelPage;
            set => SetProperty(ref _topLevelPage, value, nameof(TopLevelPage));
        }

        private void SetProperty(ref string? field, string? value, string propertyName)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
