/*
 * Holds the data shapes behind a permission screen: plain description rows and read/write pairs, a
 * bindable object whose Änderbar and Sonderfall values take part in two-way bindings, and a list
 * of display rows. BerechtigungsAnzeigeListe raises PropertyChanged only when its whole collection
 * is replaced. Each BerechtigungsAnzeige row raises it when ErlaubtR or ErlaubtW is assigned, so
 * controls bound to those two flags follow the row, while its other properties give no notice.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.NavigationDrawer;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LANTATO
{

    public class BerechtigungBeschreibung
    {
        public string? Name { get; set; }
        public string? Beschreibung { get; set; }
        public string? R { get; set; } = "";
        public string? W { get; set; } = "";
        public bool ReadWrite {  get; set; } = true;
    }

    public class Berechtigung
    {
        public bool R { get; set; }
        public bool W { get; set; }
    }

    public class BerechtigungBinding : BindableObject
    {
        public bool Änderbar
        {
            get => (bool)GetValue(ÄnderbarProperty);
            set => SetValue(ÄnderbarProperty, value);
        }
        public bool Sonderfall
        {
            get => (bool)GetValue(SonderfallProperty);
            set => SetValue(SonderfallProperty, value);
        }
        /// <summary>
        /// A plain property, not backed by a BindableProperty, so bindings are not told when it
        /// changes.
        /// </summary>
        public bool Historie { get; set; }

        /// <summary>
        /// Registered with BindingMode.TwoWay as the default, so a binding that names no mode still
        /// writes control changes back; the default value is false.
        /// </summary>
        public static readonly BindableProperty ÄnderbarProperty =
       BindableProperty.Create("Änderbar",
        typeof(bool),
        typeof(BerechtigungBinding),
        false,
        BindingMode.TwoWay);
        public static readonly BindableProperty SonderfallProperty =
        BindableProperty.Create("Sonderfall",
        typeof(bool),
        typeof(BerechtigungBinding),
        false,
        BindingMode.TwoWay);
    }

    public class BerechtigungsAnzeigeListe : INotifyPropertyChanged
    {
        private ObservableCollection<BerechtigungsAnzeige> MeineListe = new ObservableCollection<BerechtigungsAnzeige>();
        public ObservableCollection<BerechtigungsAnzeige> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class BerechtigungsAnzeige : INotifyPropertyChanged
    {
        private bool _ErlaubtR;
        private bool _ErlaubtW;

        /// <summary>
        /// Both availability flags start true and raise no change notice, so changes made after the
        /// row is bound are not announced.
        /// </summary>
        public bool VerfügbarR { get; set; } = true;
        public bool VerfügbarW { get; set; } = true;
        public AppShell.BerechtigungArt Art { get; set; }
        public string? ArtText { get; set; }
        public string? Name { get; set; }
        public string? Beschreibung { get; set; }
        public string? TextR { get; set; } = "";
        public string? TextW { get; set; } = "";
        
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ErlaubtR
        {
            get => _ErlaubtR;
            set
            {
                _ErlaubtR = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ErlaubtR"));
            }
        }

        public bool ErlaubtW
        {
            get => _ErlaubtW;
            set
            {
                _ErlaubtW = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ErlaubtW"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}
