/*
 * Wraps one value and announces every assignment, even one that repeats the current value.
 * PropertyChanged for "Value" comes first, then OnValueChanged with the previous and new values if
 * a handler is attached.
 */
namespace Telmelia.BIM.Shared.MVVM
{
    public sealed class ObservableObject<TModel> : NotifyingObject
    {
        private TModel _value;

        public ObservableObject(TModel value, ObjectInterchangedDelegate<TModel> onValueChanged = default)
        {
            // The handler is attached before the first assignment, so it receives the initial
            // value with default as the previous one.
            OnValueChanged += onValueChanged;
            Value = value;
        }

        public ObservableObject()
            : this(default, default)
        {
        }

        public event ObjectInterchangedDelegate<TModel> OnValueChanged;

        public TModel Value
        {
            get => _value;
            set
            {
                var previous = _value;
                _value = value;

                OnPropertyChanged();

                if (OnValueChanged == null) return;

                var arguments = new ObjectInterchangedArguments<TModel>(previous, _value);
                OnValueChanged(this, arguments);
            }
        }

        public static implicit operator TModel(ObservableObject<TModel> observableObject)
        {
            return observableObject.Value;
        }
    }
}
