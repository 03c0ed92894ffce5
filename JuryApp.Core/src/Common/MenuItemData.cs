/*
 * Holds one side-menu entry and turns its selection state and badge count into bindable display
 * values: the icon name, the color and whether the badge shows. The setters for IsSelected and
 * BadgeCount also announce the computed properties that read them, so bound views refresh
 * together.
 */
using JuryApp.Core.Models;
using Xamarin.Forms;

namespace JuryApp.Core.Common
{
    /// <summary>
    /// One item of the side menu.
    /// </summary>
    public class MenuItemData : BaseModel
    {
        #region Private Fields

        readonly string _icon;
        bool _isSelected;
        int _badgeCount;

        #endregion

        public MenuItemData(MenuItems menuType, string title, string icon, bool isSelected, int badgeCount)
        {
            this.MenuType = menuType;
            this.Title = title;
            this._icon = icon;
            this._isSelected = isSelected;
            this._badgeCount = badgeCount;
        }

        #region Properties

        public MenuItems MenuType { get; }

        public string Title { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Notifications go out even when the new value equals the old one; the two
                // computed names are raised as well because they read _isSelected and have no
                // setters of their own.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(MenuIconSource));
                OnPropertyChanged(nameof(MenuItemColor));
            }
        }

        public int BadgeCount
        {
            get { return _badgeCount; }
            set
            {
                _badgeCount = value;
                OnPropertyChanged(nameof(BadgeCount));
                OnPropertyChanged(nameof(IsBadgeVisible));
            }
        }

        public bool IsBadgeVisible => BadgeCount > 0;

        /// <summary>
        /// With an icon base name of "menu", a selected item gives "menu_active" and an unselected
        /// one gives "menu".
        /// </summary>
        public string MenuIconSource => IsSelected ? _icon + "_active" : _icon;

        public Color MenuItemColor => IsSelected
            ? (Color)Application.Current.Resources["PrimaryYellowColor"]
            : (Color)Application.Current.Resources["WhiteColor"];

        #endregion
    }
}
