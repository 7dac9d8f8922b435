/*
 * Sample data item that raises PropertyChanged only when Price, DateCreated or Title actually
 * change, and holds a list of child items. GetItems builds a new observable collection of five
 * items with five children each, giving the tree views two levels. Adds made during drops then
 * notify bound controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TreeViewDragDropImprovements
{
    public class MyViewModel : INotifyPropertyChanged
    {
        private double price;

        private DateTime dateCreated;

        private string title;

        public MyViewModel()
        {
            this.RelatedItems = new ObservableCollection<object>();
        }
        /// <summary>
        /// Each call creates new objects, so separate callers never share items.
        /// </summary>
        public static IList<object> GetItems(string name)
        {
            ObservableCollection<object> collection = new ObservableCollection<object>();

            foreach (var number in Enumerable.Range(1, 5))
            {
                var vm = new MyViewModel();
                // Parent dates go back number % 15 days, which for numbers 1 to 5 is 1 to 5 days.
                vm.DateCreated = DateTime.Today.AddDays(-(number % 15));
                // Number 3 gives 300 + 3/100 = 300.03.
                vm.Price = number * 100 + Convert.ToDouble(number) / 100;
                vm.Title = String.Format("{0} {1}", name, number);

                for (int i = 0; i < 5; i++)
                {
                    var vm2 = new MyViewModel();
                    // For child i of parent 3, the date is 3 % 5 + i days back. For i = 2 that is
                    // 5 days back, with price 300 + 5/100 = 300.05.
                    vm2.DateCreated = DateTime.Today.AddDays(-(number % 5 + i));
                    vm2.Price = number * 100 + Convert.ToDouble(number + i) / 100;
                    vm2.Title = String.Format("{0} {1}'s {2}", name, number, i);

                    vm.RelatedItems.Add(vm2);
                }
                collection.Add(vm);
            }

            return collection;
        }

        public double Price
        {
            get { return this.price; }
            set
            {
                // Assigning an equal value raises no event.
                if (this.price != value)
                {
                    this.price = value;
                    this.OnPropertyChanged("Price");
                }
            }
        }

        public DateTime DateCreated
        {
            get { return this.dateCreated; }
            set
            {
                if (this.dateCreated != value)
                {
                    this.dateCreated = value;
                    this.OnPropertyChanged("DateCreated");
                }
            }
        }

        public string Title
        {
            get { return this.title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Null or empty names raise nothing, because an empty name would signal that every
            // property changed.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The constructor fills this with an ObservableCollection so adds notify bindings, though
        /// the setter accepts any list.
        /// </summary>
        public IList<object> RelatedItems { get; set; }
    }
}
