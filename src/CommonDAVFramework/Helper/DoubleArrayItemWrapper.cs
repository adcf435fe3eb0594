/*
 * Bindable pair holding one element from each of two parallel arrays. Each setter stores the value
 * and raises PropertyChanged even when the value is unchanged, and DoubleArrayWrapper relies on
 * this to copy edits back.
 */
using Prism.Mvvm;

namespace CommonDAVFramework.Helper
{
    public class DoubleArrayItemWrapper<T1,T2> : BindableBase
    {
        private T1 item1;
        private T2 item2;
        public DoubleArrayItemWrapper(T1 item1,T2 item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }
        public T1 Item1 { get => item1; set 
            {
                this.item1 = value;
                RaisePropertyChanged(nameof(Item1));
            } }
        public T2 Item2 { get => item2; set 
            {
                this.item2 = value;
                RaisePropertyChanged(nameof(Item2));
            } }

    }
}
