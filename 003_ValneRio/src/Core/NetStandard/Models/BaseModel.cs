/*
 * Gives models change notification for bound interfaces: property setters call
 * SetObservableProperty, which stores a value and raises PropertyChanged only when it differs from
 * the old one. Country is a plain item that carries a name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValneRio.Core.NetStandard.Models
{
    public abstract class BaseModel : INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter for Name reports
        /// "Name" without passing it.
        /// </summary>
        protected void SetObservableProperty<T>(ref T field, T value, [CallerMemberName]string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            OnPropertyChanged(propertyName);
        }


        #region Observable

        public event PropertyChangedEventHandler PropertyChanged;

    #endregion
}

    public class Country
    {
       
        public Country(string title)
        {
            Name = title;
        }

        public string Name { get; set; }
    }
}
