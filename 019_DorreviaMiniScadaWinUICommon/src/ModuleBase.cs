/*
 * Abstract base for IModule implementations. It holds the view-parts manager and service locator
 * assigned from outside, and supplies empty Initialize and RegisterServices so subclasses override
 * only what they need.
 */
namespace Dorrevia.MiniScada.WinUI.Common
{
   using Dorrevia.MiniScada.WinUI.Common.Interfaces;

   public abstract class ModuleBase : IModule
   {
      #region Properties - Implementation of IModule

      public IViewPartsManager ViewPartsManager { get; set; }

      public IServiceLocator ServiceLocator { get; set; }

      #endregion

      #region Virtu

      public virtual void Initialize()
      {
      }

      public virtual void RegisterServices(IServiceLocator serviceLocator)
      {
      }

      #endregion Virtu
   }
}
