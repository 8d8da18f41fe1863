/*
 * Wraps a NewsItem as a bindable screen, copying each model field into a backing field behind a
 * change-notifying property. The model constructor stores the model through the base class and
 * then runs Initialize, which calls Update and so UpdateData. The parameterless constructor leaves
 * every field at its default for XAML instantiation. UpdateData and Clear write fields directly,
 * so bindings only see new values after Update is called with forceRefresh or the screen is
 * refreshed.
 */
using Caliburn.Micro;
using System;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public class NewsItemViewModel : ScreenViewModelBase<NewsItem>, INewsItemViewModel
    {
        #region members

        private string _title;
        private string _link;
        private string _description;
        private DateTime _publicationDate;
        /// <summary>
        /// Holds the DateTime the model supplies under the name Guid, and Clear resets it to
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _guid;
        private DataServerClusterType _clusterType;
        private bool _isRead;
        private string _xaml;
        private string _messageForFullContent;

        #endregion

        #region Initialize

        public NewsItemViewModel() 
		{
            
        }

        public NewsItemViewModel(NewsItem model) 
            : base(model)
        {
            // The base constructor has already stored the model. Initialize stores it again
            // through Update and fills the fields without raising notifications.
            this.Initialize(model);
        }

        #endregion

        #region Bindable public properties

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                this.NotifyOfPropertyChange(() => this.Title);
            }
        }

        /// <summary>{Message that display link for full NewsItem}</summary>
        public string MessageForFullContent
        {
            get
            {
                return _messageForFullContent;
            }
            set
            {
                this._messageForFullContent = value;
                this.NotifyOfPropertyChange(() => this.MessageForFullContent);
            }
        }

        public string Link
        {
            get
            {
                return this._link;
            }
            set
            {
                this._link = value;
                this.NotifyOfPropertyChange(() => this.Link);
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
                this.NotifyOfPropertyChange(() => this.Description);
            }
        }

        public DateTime PublicationDate
        {
            get
            {
                return this._publicationDate;
            }
            set
            {
                this._publicationDate = value;
                // DisplayPublicationDate has no field of its own, so it is notified here whenever
                // the date changes.
                this.NotifyOfPropertyChange(() => this.DisplayPublicationDate);
                this.NotifyOfPropertyChange(() => this.PublicationDate);
            }
        }

        public string DisplayPublicationDate
        {
            get
            {
                // Uses the current culture's short date pattern; after Clear it shows
                // DateTime.MinValue, which is 1/1/0001 in en-US.
                return this.PublicationDate.ToShortDateString();
            }
        }

        public DateTime Guid
        { 
            get 
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
                this.NotifyOfPropertyChange(() => this.Guid);
            }
        }

        public DataServerClusterType ClusterType
        { 
            get 
            {
                return this._clusterType;
            }
            set
            {
                this._clusterType = value;
                this.NotifyOfPropertyChange(() => this.ClusterType);
            }
        }

        public bool IsRead
        {
            get
            {
                return this._isRead;
            }
            set
            {
                this._isRead = value;
                this.NotifyOfPropertyChange(() => this.IsRead);
            }
        }

        public string Xaml
        {
            get
            {
                return this._xaml;
            }
            set
            {
                this._xaml = value;
                this.NotifyOfPropertyChange(() => this.Xaml);
            }
        }

        #endregion 

        #region Initializing

        /// <summary>
        /// update control properties and private members with corresponding values from screenModel
        /// </summary>
        protected override void UpdateData(NewsItem model)
        {
            #region Validation
            // A null model leaves every field as it was instead of clearing it, even though Update
            // has already stored the null as Model.
            if (model == null)
            {
                return;
            }
            #endregion

            this._title = model.Title;
            this._link = model.Link;
            // The template takes the title, the date and the message of the item.
            this._messageForFullContent = string.Format(Localization.ApplicationResources.FullNewsMessageTemplate, model.Title, model.PublicationDate, model.Description);
            this._description = model.Description;
            this._publicationDate = model.PublicationDate;
            this._guid = model.Guid;
            this._clusterType = model.ClusterType;
            this._isRead = model.IsRead;
            this._xaml = model.Xaml;
        }

        /// <summary>
        /// Resets the copied fields without raising notifications and without touching Model. The
        /// full-content message and Xaml become null, while the other strings become empty.
        /// </summary>
        public override void Clear()
        {
            #region UI controls
            this._messageForFullContent = null;
            this._title = string.Empty;
            this._link = string.Empty;
            this._description = string.Empty;
            this._publicationDate = DateTime.MinValue;
            this._guid = DateTime.MinValue;
            this._clusterType = DataServerClusterType.Undefined;
            this._isRead = false;
            this._xaml = null;
            #endregion
        }
        #endregion
    }
}
