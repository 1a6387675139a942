using System.ComponentModel;

namespace ZalraLixShared.Events
{
    /// <summary>
    /// Keeps one PropertyChanged handler subscribed to at most one object at a time: subscribing
    /// to another object first unsubscribes from the previous one, and null only unsubscribes.
    /// </summary>
    public class SingleSubscriber
    {
        private readonly PropertyChangedEventHandler handler;
        private INotifyPropertyChanged source;

        public SingleSubscriber(PropertyChangedEventHandler handler)
        {
            this.handler = handler;
        }

        public void SubscribeTo(INotifyPropertyChanged newSource)
        {
            if (source != null)
            {
                source.PropertyChanged -= handler;
            }
            source = newSource;
            if (source != null)
            {
                source.PropertyChanged += handler;
            }
        }
    }
}
