namespace Dorrevia.MiniScada.WinUI.Common
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;

   using Dorrevia.MiniScada.Entities;

   public static class ViewModelHelper
   {
      /// <summary>
      /// Synchronizes the observable collection of code lists with external collection without discarding the current items.
      /// </summary>
      /// <typeparam name="TCodeListEntity">The type of the code list entity.</typeparam>
      /// <param name="destination">The destination ObservableCollection.</param>
      /// <param name="source">The source collection.</param>
      public static void SynchronizeCodeListCollection<TCodeListEntity>(ObservableCollection<TCodeListEntity> destination, ICollection<TCodeListEntity> source) where TCodeListEntity : CodeListEntityBase
      {
         if (destination == null) throw new ArgumentNullException("destination");
         if (source == null) throw new ArgumentNullException("source");

         // The destination is copied first because removing items while enumerating the collection
         // directly would throw.
         TCodeListEntity[] destArray = destination.ToArray();

         foreach (TCodeListEntity destItem in destArray)
         {
            // Contains uses the entity's Equals, so matching follows whatever equality
            // CodeListEntityBase defines.
            if (!source.Contains(destItem))
            {
               destination.Remove(destItem);
            }
         }

         TCodeListEntity[] srcArray = source.ToArray();

         for (int index = 0; index < srcArray.Length; index++)
         {
            TCodeListEntity srcItem = srcArray[index];

            if (!destination.Contains(srcItem))
            {
               // The index is clamped because the destination can be shorter than the source
               // position. For example, index 3 against a count of 1 inserts at 1.
               destination.Insert(Math.Min(index, destination.Count), srcItem);
            }
            else
            {
               int idx = destination.IndexOf(srcItem);

               if (idx != index)
               {
                  // The item is moved by removing and reinserting it, so bound views see two
                  // change notices instead of a Move.
                  destination.Remove(srcItem);
                  int insertionIndex = Math.Min(index, destination.Count);
                  destination.Insert(insertionIndex, srcItem);
               }
            }
         }
      }

      /// <summary>
      /// Synchronizes the observable collection of destination type with external collection without discarding the current items.
      /// </summary>
      /// <typeparam name="TSource">The type of the source.</typeparam>
      /// <typeparam name="TDestination">The type of the destination.</typeparam>
      /// <param name="destination">The destination ObservableCollection.</param>
      /// <param name="source">The source collection.</param>
      /// <param name="converter">The convert function or lambda.</param>
      /// <param name="matcher">The matcher.</param>
      public static void SynchronizeCollection<TSource, TDestination>(ObservableCollection<TDestination> destination, ICollection<TSource> source, Func<TSource, TDestination> converter, Func<TSource, TDestination, bool> matcher) where TSource : CodeListEntityBase
      {
         // Items are matched through matcher rather than equality, so existing destination objects
         // are kept and only new ones are built by converter.
         if (destination == null) throw new ArgumentNullException("destination");
         if (source == null) throw new ArgumentNullException("source");
         if (matcher == null) throw new ArgumentNullException("matcher");
         if (converter == null) throw new ArgumentNullException("converter");

         TDestination[] destArray = destination.ToArray();

         foreach (TDestination destItem in destArray)
         {
            if (!source.Any(x => matcher(x, destItem)))
            {
               destination.Remove(destItem);
            }
         }

         TSource[] srcArray = source.ToArray();

         for (int index = 0; index < srcArray.Length; index++)
         {
            TSource srcItem = srcArray[index];

            if (!destination.Any(x => matcher(srcItem, x)))
            {
               // This insert is not clamped, unlike the moves below it. It relies on every earlier
               // source position already being filled.
               destination.Insert(index, converter(srcItem));
            }
            else
            {
               // If several items match, the first one is moved; the others stay where they were.
               TDestination destItem = destination.First(x => matcher(srcItem, x));
               int idx = destination.IndexOf(destItem);

               if (idx != index)
               {
                  destination.Remove(destItem);
                  int insertionIndex = Math.Min(index, destination.Count);
                  destination.Insert(insertionIndex, destItem);
               }
            }
         }
      }
   }
}
