/*
 * Base class for models that raise change notifications. SetProperty stores a value and raises
 * PropertyChanged only when the type's default equality says it differs, and it returns whether
 * the value changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DyAutoClick.Core.Common;

public abstract class ObservableModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
