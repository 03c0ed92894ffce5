/*
 * Base for bindable models, raising INotifyPropertyChanged through SetProperty only when a stored
 * value really changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace JuryApp.Core.Models
{
        public class BaseModel:INotifyPropertyChanged
        {

                #region INotifyPropertyChanged implementation

                public event PropertyChangedEventHandler PropertyChanged;

                #endregion
                
                public BaseModel ()
                { 

                }
                        
                /// <summary>
                /// Compares with EqualityComparer&lt;T&gt;.Default, so an equal value (including
                /// null over null) returns false with no callback and no event. Otherwise it stores
                /// the value, runs onChanged, and then raises the event named by the calling
                /// property through CallerMemberName.
                /// </summary>
                public bool SetProperty<T> (ref T backingStore, T value,
                        [CallerMemberName]string propertyName = "",
                        Action onChanged = null)
                {
                        if (EqualityComparer<T>.Default.Equals (backingStore, value))
                                return false;

                        backingStore = value;
                        onChanged?.Invoke ();
                        OnPropertyChanged (propertyName);
                        return true;
                }
            
                public void OnPropertyChanged (string propertyName)
                {
                        // The delegate is copied first so that a handler removed between the null
                        // check and the call cannot cause a null invocation.
                        var changed = PropertyChanged;
                        if (changed == null)
                                return;
                    
                        changed (this, new PropertyChangedEventArgs (propertyName));
                }

        }
}
