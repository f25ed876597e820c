// Stand-in for Mono.Android's Android.Views and Android.Widget: the views that the app's layouts
// hold and the adapters it sets. A host for the app, not part of it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        internal string IdName;
        internal readonly List<View> Children = new List<View>();

        public View(Context context) { }

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public event EventHandler Click;
        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }

        public void SetPadding(int left, int top, int right, int bottom) { }
        public bool RequestFocus() { return Visibility == ViewStates.Visible && Enabled; }

        internal virtual string Describe() { return ""; }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams
        {
            public int Width, Height;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        /// <summary>Never null: Android keeps an empty text where null is set.</summary>
        public string Text { get => text; set => text = value ?? ""; }
        public float TextSize { get; set; } = 14;
        internal override string Describe() { return "\"" + Device.Flat(text) + "\""; }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }

    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class ScrollView : ViewGroup { public ScrollView(Context context) : base(context) { } }

    public class ImageView : View
    {
        public enum ScaleType { CenterCrop }
        internal Bitmap Bitmap;
        public ImageView(Context context) : base(context) { }
        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; }
        /// <summary>
        /// The scale type is ignored, and Describe shows the bitmap's name and size whatever was
        /// set, while Android stores it and scales with it.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        internal override string Describe() { return Bitmap == null ? "(no image)" : Bitmap.ToString(); }
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        internal virtual object ValueAt(int position) { return GetItem(position); }
        /// <summary>The views read the adapter's list as it stands, so there is nothing more to do.</summary>
        public void NotifyDataSetChanged() { }
    }

    /// <summary>As Android's, it shows the very list it is given, so changes to that list show too.</summary>
    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly IList<T> items;
        readonly Context context;
        /// <summary>
        /// textViewResourceId is ignored. GetView always builds a new bare TextView from the item's
        /// ToString, where Android inflates that layout and can reuse convertView.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { this.context = context; items = objects; }
        public void SetDropDownViewResource(int resource) { }
        public void Remove(T item) { items.Remove(item); }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) { return new Java.Lang.Object(items[position]); }
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent) { return new TextView(context) { Text = items[position]?.ToString() }; }
        internal override object ValueAt(int position) { return items[position]; }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public int Position { get; }
            public long Id { get; }
            internal ItemSelectedEventArgs(int position, long id) { Position = position; Id = id; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; }
            public long Id { get; }
            internal ItemClickEventArgs(int position, long id) { Position = position; Id = id; }
        }
    }

    public class AbsListView : AdapterView
    {
        public AbsListView(Context context) : base(context) { }
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class Spinner : AdapterView
    {
        BaseAdapter adapter;
        int selection;
        internal int? Reported;

        public Spinner(Context context) : base(context) { }

        /// <summary>A new adapter selects its first item and clears the last selection reported.</summary>
        public BaseAdapter Adapter
        {
            get => adapter;
            set { adapter = value; selection = 0; Reported = null; }
        }
        public int Count => adapter == null ? 0 : adapter.Count;
        /// <summary>-1 where there are no items; a selection past a shrunken list moves to its last item.</summary>
        public int SelectedItemPosition => Count == 0 ? -1 : Math.Min(selection, Count - 1);
        public object SelectedItem => Count == 0 ? null : adapter.ValueAt(SelectedItemPosition);
        /// <summary>
        /// This returns the list's own item, not the Java.Lang.Object that Xamarin's
        /// GetItemAtPosition returns. With no adapter or a negative position it throws, where
        /// Android gives null.
        /// </summary>
        public object GetItemAtPosition(int position) { return adapter.ValueAt(position); }
        public void SetSelection(int position) { if (position >= 0 && position < Count) selection = position; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>The layout pass: reports the selection where it differs from the last one reported.</summary>
        internal bool ReportSelection()
        {
            if (Visibility == ViewStates.Gone || Count == 0 || Reported == SelectedItemPosition) return false;
            Reported = SelectedItemPosition;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(SelectedItemPosition, adapter.GetItemId(SelectedItemPosition)));
            return true;
        }

        internal override string Describe()
        {
            var shown = new List<string>();
            for (int i = 0; i < Count; i++)
                shown.Add((i == SelectedItemPosition ? "*" : "") + adapter.ValueAt(i));
            return "[" + string.Join(" ", shown) + "]";
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>A tap asks the adapter for the item's id, then raises ItemClick.</summary>
        internal void Tap(int position)
        {
            long id = Adapter.GetItemId(position);
            ItemClick?.Invoke(this, new ItemClickEventArgs(position, id));
        }

        internal override string Describe()
        {
            var shown = new List<string>();
            for (int i = 0; Adapter != null && i < Adapter.Count; i++)
            {
                View v = Adapter.GetView(i, null, this);
                shown.Add(i + ": " + (v == null ? "" : v.Describe().Trim('"')));
            }
            return "[" + string.Join(" | ", shown) + "]";
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        /// <summary>
        /// The duration is dropped. The device prints each toast once, on the next screen, instead
        /// of showing it for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }
        public void Show() { Device.Current.ShowToast(text); }
    }
}
