/*
 * Keeps the navigation relations of one table and uses them to keep related entities in step.
 * Create scans the table's navigation properties once and records two kinds of relation. Principal
 * relations are those where the related table holds a foreign key back to this table; dependent
 * relations are those where this table holds the foreign key. The other methods walk these lists
 * for a tracked entry: they fill navigation properties from the database, add related objects to
 * their sets, mark them modified, and add or remove the entry in the back collection of the entity
 * it points to. That last step asks the ContextRelationManager for the related table's manager.
 */
using Torrotec.Framework.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Torrotec.Framework.Database;

namespace Torrotec.Framework
{
    public class TableRelationManager
    {
        /// <summary>
        /// Tells ChangeEntityFromLocalCache whether to insert or remove the entry in the related
        /// collection.
        /// </summary>
        private enum CacheOperation
        {
            Remove, Add
        }

        private readonly ContextRelationManager contextRelationManager;
        private readonly List<TableRelation> principalRelations = new List<TableRelation>();
        private readonly List<TableRelation> dependentRelations = new List<TableRelation>();

        public TableRelationManager(ContextRelationManager contextRelationManager)
        {
            this.contextRelationManager = contextRelationManager;
        }

        public IEnumerable<TableRelation> PrincipalRelations
        {
            get
            {
                return principalRelations;
            }
        }

        public IEnumerable<TableRelation> DependentRelations
        {
            get
            {
                return dependentRelations;
            }
        }

        public void AddPrincipalRelation(DbSet relatedSet, string referenceName, string foreignKeyName, ForeignKeyAttribute foreingKey)
        {
            TableRelation relation = new TableRelation(relatedSet, referenceName, foreignKeyName, foreingKey.ConstraintType);
            principalRelations.Add(relation);
        }

        public void AddDependentRelation(DbSet relatedSet, string referenceName, string foreignKeyName, ForeignKeyAttribute foreingKey)
        {
            TableRelation relation = new TableRelation(relatedSet, referenceName, foreignKeyName, foreingKey.ConstraintType);
            dependentRelations.Add(relation);
        }

        /// <summary>
        /// For each principal relation, queries the related set for rows whose foreign key equals
        /// this entry's key. The same result goes to the navigation property through the current
        /// and original value snapshots, each only when present. Dependent navigation properties
        /// are then filled by key lookup.
        /// </summary>
        public void LoadPrincipleRelationsFromDatabase(EntityStateEntry entry)
        {
            for (int i = 0; i < principalRelations.Count; ++i)
            {
                TableRelation reference = principalRelations[i];
                IEnumerable resultSet = reference.DbSet.SelectWhere("WHERE " + reference.ForeignKeyPropertyName + " == ?", entry.EntityKey.Key);

                if (entry.CurrentValues != null)
                {
                    var propertyToSet = entry.CurrentValues.GetEntityProperty(reference.PropertyReferenceName);
                    SetCollectionOnPrincipleProperty(entry.Entity, propertyToSet, resultSet);
                }

                if (entry.OriginalValues != null)
                {
                    var propertyToSet = entry.OriginalValues.GetEntityProperty(reference.PropertyReferenceName);
                    SetCollectionOnPrincipleProperty(entry.Entity, propertyToSet, resultSet);
                }
            }

            ResolveInversePrincipalRelations(entry);
        }

        /// <summary>
        /// A collection property receives the whole result set. A single-valued property receives
        /// the first row and stays unchanged on an empty result; a second row throws after the
        /// first has already been applied.
        /// </summary>
        private void SetCollectionOnPrincipleProperty(object entity, EntityProperty enityProperty, IEnumerable resultSet)
        {
            if (enityProperty.IsIEnumerable)
            {
                enityProperty.Value = resultSet;
                enityProperty.ApplyValueToObject(entity);
            }
            else
            {
                var resultSetEnumerator = resultSet.GetEnumerator();
                if (resultSetEnumerator.MoveNext())
                {
                    enityProperty.Value = resultSetEnumerator.Current;
                    enityProperty.ApplyValueToObject(entity);
                }

                if (resultSetEnumerator.MoveNext())
                {
                    throw new Exception("Trying to set a collection to a non collection principle property. Continueing operation...");
                }
            }
        }

        /// <summary>
        /// For each dependent relation, reads the foreign-key value from the current values and
        /// looks up the referenced entity with Find. Whatever Find returns is written into the
        /// navigation property and onto the entity object.
        /// </summary>
        private void ResolveInversePrincipalRelations(EntityStateEntry entry)
        {
            var table = entry.CurrentValues;

            for (int i = 0; i < dependentRelations.Count; ++i)
            {
                TableRelation reference = dependentRelations[i];
                var refTable = reference.DbSet;
                var property = table.GetEntityProperty(reference.PropertyReferenceName);
                object primarykey = table.GetEntityProperty(reference.ForeignKeyPropertyName).Value;
                object foreignEntity = refTable.Find(primarykey);
                property.Value = foreignEntity;
                property.ApplyValueToObject(entry.Entity);
            }
        }

        /// <summary>
        /// Navigation values of principal relations are added to the related sets: a collection
        /// item by item through AddRange, a single object through Add. Properties without a value
        /// are skipped, and the dependent navigation properties are then resolved from their
        /// foreign keys.
        /// </summary>
        public void AddDependentRelationsToContext(EntityStateEntry entry)
        {
            for (int i = 0; i < principalRelations.Count; ++i)
            {
                TableRelation reference = principalRelations[i];

                var value = entry.CurrentValues.GetEntityProperty(reference.PropertyReferenceName);

                if (value.HasValue)
                {
                    if (value.IsIEnumerable)
                    {
                        IEnumerable ienumerable = value.Value as IEnumerable;
                        reference.DbSet.AddRange(ienumerable);
                    }
                    else
                    {
                        reference.DbSet.Add(value.Value);
                    }
                }
            }

            ResolveInversePrincipalRelations(entry);
        }

        public void AddEntityToLocalCache(EntityStateManager entityStateManager, EntityStateEntry entry)
        {
            ChangeEntityFromLocalCache(entityStateManager, entry, CacheOperation.Add);
        }

        public void RemoveEntityFromLocalCache(EntityStateManager entityStateManager, EntityStateEntry entry)
        {
            ChangeEntityFromLocalCache(entityStateManager, entry, CacheOperation.Remove);
        }

        /// <summary>
        /// Reads each principal navigation value from the live entity object, not from the tracked
        /// snapshot. Every referenced object, or each element of a collection, is marked Modified.
        /// </summary>
        public void MarkDependentRelationsForUpdate(EntityStateManager entityStateManager, EntityStateEntry entry)
        {
            var table = entry.CurrentValues;

            for (int i = 0; i < principalRelations.Count; ++i)
            {
                TableRelation reference = principalRelations[i];
                var property = table.GetEntityProperty(reference.PropertyReferenceName);

                if (property.IsIEnumerable)
                {
                    IEnumerator enumerator = (property.RetrieveValueFromObject(entry.Entity) as IEnumerable).GetEnumerator();

                    while (enumerator.MoveNext())
                    {
                        entityStateManager.ChangeObjectState(enumerator.Current, EntityState.Modified);
                    }
                }
                else
                {
                    entityStateManager.ChangeObjectState(property.RetrieveValueFromObject(entry.Entity), EntityState.Modified);
                }
            }
        }

        /// <summary>
        /// NOTE WE ARE ASSUMING REFERENCES CHANGED ONLY ACTS UPON DEPENDING FOREIGN KEYS. BE CAREFUL
        /// WITH PRINCIPLE RELATIONS.
        /// </summary>
        /// <param name="entityStateManager"></param>
        /// <param name="entry"></param>
        private void ChangeEntityFromLocalCache(EntityStateManager entityStateManager, EntityStateEntry entry, CacheOperation operation)
        {
            // Example: an Order with foreign key CustomerId points at Customers. Its dependent
            // relation finds the Customer whose key equals the order's CustomerId. It then looks
            // in the Customers manager for the principal relation that uses CustomerId and points
            // at the Orders set, and adds or removes the order in that Customer's collection.
            for (int i = 0; i < dependentRelations.Count; ++i)
            {
                TableRelation reference = dependentRelations[i];
                var refTable = reference.DbSet;

                object foreignKeyValue = entry.CurrentValues.GetEntityProperty(reference.ForeignKeyPropertyName).Value;
                object foreignKeyEntity = refTable.Find(foreignKeyValue);

                // When Find returns no entity for the foreign key, nothing is changed for that
                // relation.
                if (foreignKeyEntity == null)
                {
                    continue;
                }

                EntityStateEntry stateEntry = entityStateManager.GetObjectStateEntry(foreignKeyEntity);

                // Private fields of another instance are reachable within the same class, so the
                // related manager's principal list is read directly.
                List<TableRelation> refPrincipleRrelations = contextRelationManager.GetRelationsForTable(reference.DbSet).principalRelations;

                for (int j = 0; j < refPrincipleRrelations.Count; ++j)
                {
                    TableRelation secondReferenceFromRelative = refPrincipleRrelations[j];
                    // The back collection is the related table's principal relation that uses the
                    // same key property and points at this entry's table.
                    if (secondReferenceFromRelative.ForeignKeyPropertyName != reference.ForeignKeyPropertyName || secondReferenceFromRelative.DbSet != entry.DbSet)
                    {
                        continue;
                    }

                    EntityProperty property = stateEntry.CurrentValues.GetEntityProperty(secondReferenceFromRelative.PropertyReferenceName);

                    if (property.IsIEnumerable)
                    {
                        // A null back collection is replaced by a new List of the property's first
                        // generic argument. So the declared type must be generic with the element
                        // type first, for example ICollection<Order>.
                        if (!property.HasValue)
                        {
                            Type listType = typeof(List<>);
                            Type constructedTypeConcrete = listType.MakeGenericType(property.Type.GetGenericArguments()[0]);
                            property.Value = (Activator.CreateInstance(constructedTypeConcrete) as IList);

                            Debug.LogWarning("Property '" + property.Name + "' of object with key '" + stateEntry.EntityKey.Key + "' is not instantiated. Instantiating a List<" + property.Type.GetGenericArguments()[0] + ">");
                        }

                        IList collection = (IList)property.Value;

                        // The Contains checks keep the collection free of duplicates and make
                        // removing an absent entity a no-op.
                        switch (operation)
                        {
                            case CacheOperation.Remove:
                                {
                                    // Remove the current entity from marked relative
                                    if (collection.Contains(entry.Entity))
                                    {
                                        collection.Remove(entry.Entity);
                                    }
                                    break;
                                }
                            case CacheOperation.Add:
                                if (!collection.Contains(entry.Entity))
                                {
                                    collection.Add(entry.Entity);
                                }
                                break;
                            default:
                                break;
                        }

                        // Writes the collection back onto the related entity, which matters when a
                        // new list was created above.
                        property.ApplyValueToObject(stateEntry.Entity);
                    }
                    else
                    {
                        // A matching back reference that is not a collection cannot hold several
                        // dependents, so it is rejected.
                        throw new Exception("cannot add value as property is not a collection.");
                    }
                }
            }
        }

        /// <summary>
        /// Example: a Customer property List&lt;Order&gt; Orders marked as a navigation property
        /// unwraps to Order and finds the Orders set. A foreign key on Order whose attribute names
        /// the Customers table gives a principal relation; a foreign key on Customer naming the
        /// Orders table gives a dependent one. Both checks run for every navigation property, so
        /// one property can yield both kinds.
        /// </summary>
        public static TableRelationManager Create(ContextRelationManager contextRelationManager, DbSetManager dbSetManager, DbSet set)
        {
            var dbSetMetaData = set.MetaData;

            TableRelationManager manager = new TableRelationManager(contextRelationManager);

            foreach (string p in dbSetMetaData.PropertyNames)
            {
                var navigationPropertyAttribute = dbSetMetaData.GetEntityAttribute<NavigationPropertyAttribute>(p);

                if (navigationPropertyAttribute == null)
                {
                    continue;
                }

                var navigationPropertyType = dbSetMetaData.GetEntityProperty(p).PropertyType;

                // Only generic collections are unwrapped. An array or other non-generic enumerable
                // keeps its own type, and a type with no set is skipped below.
                if (navigationPropertyType.GetInterface(typeof(IEnumerable).FullName) != null)
                {
                    if (navigationPropertyType.IsGenericType)
                    {
                        navigationPropertyType = navigationPropertyType.GetGenericArguments()[0];
                    }
                }

                if (dbSetManager.SetExists(navigationPropertyType) == false)
                {
                    continue;
                }

                DbSet relatedSet = dbSetManager.GetSet(navigationPropertyType);

                foreach (string foreignKey in relatedSet.MetaData.ForeignKeys)
                {
                    ForeignKeyAttribute foreingKey = relatedSet.MetaData.GetEntityAttribute<ForeignKeyAttribute>(foreignKey);

                    if (set.MetaData.TableName == foreingKey.TableName)
                    {
                        // THIS IS THE PRINCIPLE ONE
                        manager.AddPrincipalRelation(relatedSet, p, foreignKey, foreingKey);
                    }
                }

                foreach (string foreignKey in set.MetaData.ForeignKeys)
                {
                    ForeignKeyAttribute foreingKey = set.MetaData.GetEntityAttribute<ForeignKeyAttribute>(foreignKey);

                    if (relatedSet.MetaData.TableName == foreingKey.TableName)
                    {
                        manager.AddDependentRelation(relatedSet, p, foreignKey, foreingKey);
                    }
                }
            }

            return manager;
        }
    }
}
