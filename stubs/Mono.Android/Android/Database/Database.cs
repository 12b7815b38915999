// Stand-in for Android.Database: cursors over rows held in memory (what the stand-in phone's content providers answer).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Database
{
    public partial interface ICursor : IJavaObject
    {
        int Count { get; }

        int Position { get; }

        bool MoveToFirst();

        bool MoveToNext();

        int GetColumnIndex(string columnName);

        string GetString(int columnIndex);

        void Close();
    }

    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _Columns;
        readonly List<object[]> _Rows = new List<object[]>();

        public MatrixCursor(string[] columnNames)
        {
            _Columns = columnNames ?? new string[0];
        }

        /// <summary>
        /// Any length of row is added here, unlike Android, which throws IllegalArgumentException
        /// when it differs from the column count.
        /// </summary>
        public void AddRow(object[] columnValues) => _Rows.Add(columnValues);

        public int Count => _Rows.Count;

        public int Position { get; private set; } = -1;

        public bool MoveToFirst() => MoveTo(0);

        public bool MoveToNext() => MoveTo(Position + 1);

        bool MoveTo(int position)
        {
            Position = Math.Clamp(position, -1, _Rows.Count);
            return Position >= 0 && Position < _Rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(_Columns, columnName);

        public string GetString(int columnIndex) => _Rows[Position][columnIndex]?.ToString();

        public void Close()
        {
        }
    }
}
