/*
 * Base for models that batch change notifications. Between nested BeginUpdate and EndUpdate calls,
 * NotifyDataChanged only records that a change happened, and the outermost EndUpdate raises
 * DataChanged once.
 */
namespace Dorrevia.MiniScada.WinUI.Common
{
   using Dorrevia.MiniScada.Interface;
   using Dorrevia.MiniScada.Utilities;

   public abstract class ModelBase
   {
      private int _updateCounter;
      private bool _isDataChangedNotificationDeferred;
      private readonly Notification _dataChanged = new Notification();

      protected ModelBase()
      {
      }

      public void BeginUpdate()
      {
         _updateCounter++;
      }

      public void EndUpdate()
      {
         // BeginUpdate and EndUpdate must be paired. For example, two Begins take the counter to
         // 2, then two Ends take it to 1 and then 0, and only the second End notifies.
         _updateCounter--;

         if (_updateCounter == 0)
         {
            if (_isDataChangedNotificationDeferred)
            {
               _isDataChangedNotificationDeferred = false;
               _dataChanged.NotifyObservers();
            }
         }
      }

      protected void NotifyDataChanged()
      {
         if (_updateCounter > 0)
         {
            _isDataChangedNotificationDeferred = true;
            return;
         }

         _dataChanged.NotifyObservers();
      }

      public INotification DataChanged
      {
         get { return _dataChanged; }
      }
   }
}
