/*
 * Extension methods that report pending changes in a DataServiceContext by scanning its tracked
 * entity and link descriptors. A descriptor counts as changed when its state is neither Unchanged
 * nor Detached, so Added, Modified and Deleted all count. A null context reports no changes. One copy
 * for the tray icon and the WebGUI (namespace Lanbero.RobotManager, compiled into both against each
 * one's data services client).
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Services.Client;

namespace Lanbero.RobotManager
{
    public static class DataServiceContextExtensions
    {
        public static bool HasChangedEntities(this DataServiceContext context)
        {
            if (context == null)
                return false;

            return context.Entities
                .Any(e => e.State != EntityStates.Unchanged && e.State != EntityStates.Detached);
        }

        public static bool HasChangedLinks(this DataServiceContext context)
        {
            if (context == null)
                return false;

            return context.Links
                .Any(e => e.State != EntityStates.Unchanged && e.State != EntityStates.Detached);
        }

        public static bool HasChanges(this DataServiceContext context)
        {
            // Short-circuits: links are scanned only when no entity has changed.
            return HasChangedEntities(context) || HasChangedLinks(context);
        }

        public static bool HasChangedEntities<TEntity>(this DataServiceContext context) where TEntity:class
        {
            if (context == null)
                return false;

            // The is test also matches entities of types derived from TEntity.
            return context.Entities
                .Any(e => 
                    e.Entity is TEntity && 
                    e.State != EntityStates.Unchanged && 
                    e.State != EntityStates.Detached);
        }

        public static EntityStates GetEntityState(this DataServiceContext context, object entity)
        {
            // Matches by reference, so an equal but distinct object is not found and yields
            // Detached.
            EntityDescriptor foundEntity = context.Entities.FirstOrDefault(e => e.Entity == entity);

            if (foundEntity == null)
                return EntityStates.Detached;
            return foundEntity.State;
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<object> GetEntitiesInChangedState(this DataServiceContext context)
        {
            // A null context gives null, not an empty collection.
            if (context == null)
                return null;

            // The entities are copied into a new list, so the result does not follow later changes
            // to the context.
            return Enumerable.ToList<object>(
                context.Entities
                    .Where(e =>
                        e.State != EntityStates.Unchanged &&
                        e.State != EntityStates.Detached)
                    .Select(e => e.Entity))
                .AsReadOnly();
        }
    }
}
