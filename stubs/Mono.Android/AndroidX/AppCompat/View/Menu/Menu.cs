// Stand-in for AndroidX.AppCompat.View.Menu (MenuBuilder, MenuItemImpl): the items of a menu with their ids, titles and checked state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace AndroidX.AppCompat.View.Menu
{
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> _Items = new List<MenuItemImpl>();

        internal event Action Changed;

        internal IReadOnlyList<MenuItemImpl> Items => _Items;

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(this, groupId, itemId, order, title);
            int index = _Items.FindIndex(i => i.Order > order);
            _Items.Insert(index < 0 ? _Items.Count : index, item);
            Changed?.Invoke();
            return item;
        }

        public IMenuItem FindItem(int id) => _Items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem GetItem(int index) => _Items[index];

        public int Size() => _Items.Count;

        public void Clear()
        {
            _Items.Clear();
            Changed?.Invoke();
        }

        internal void OnItemChanged() => Changed?.Invoke();
    }

    public sealed partial class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly MenuBuilder _Menu;
        bool _Checked;

        internal MenuItemImpl(MenuBuilder menu, int groupId, int itemId, int order, string title)
        {
            _Menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int GroupId { get; }

        public int ItemId { get; }

        public int Order { get; }

        public string Title { get; }

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);

        public bool IsChecked => _Checked;

        public IMenuItem SetChecked(bool @checked)
        {
            // Only this item's flag changes; AndroidX also unchecks the other items when this item
            // is in an exclusive checkable group.
            _Checked = @checked;
            _Menu.OnItemChanged();
            return this;
        }
    }
}
