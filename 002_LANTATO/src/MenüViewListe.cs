/*
 * Wraps an ObservableCollection of MenüView items in the Liste property, which raises
 * PropertyChanged when the whole collection is replaced, so bindings follow both item changes and
 * a newly assigned list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LANTATO
{
	/// <summary>
	/// ObservableCollection für das MenüView
	/// </summary>
	public class MenüViewListe : INotifyPropertyChanged
    {
        public ObservableCollection<MenüView> Liste
        {
            get
            {
                return MeineListe;
            }
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, so Liste can be bound and filled before anything is
        /// assigned to it.
        /// </summary>
        private ObservableCollection<MenüView> MeineListe = new ObservableCollection<MenüView>();

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
