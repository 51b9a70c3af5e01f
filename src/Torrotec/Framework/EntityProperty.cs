/*
 * Snapshot of one entity property: at construction it reads the property's current value through
 * an accessor and holds it together with a change state. Constraint helpers come from the
 * property's attributes: a primary key is immutable and required, RequiredAttribute makes a
 * property required, and string properties get minimum and maximum length checks. Every value
 * taken in, whether at construction or through the setter, is validated against these, so an
 * invalid entity fails as soon as a snapshot is built. ApplyValueToObject and
 * RetrieveValueFromObject move values between the snapshot and the live entity.
 */
using System;
using System.Collections;

using Torrotec.Framework.Utilities;

namespace Torrotec.Framework
{
	public class EntityProperty
    {
        private readonly ImmutableProperty immutableProperty;
        private readonly RequiredProperty requiredProperty;
        private readonly StringProperty stringProperty;
		private bool isIEnumerable;

        private readonly IPropertyAccessor accessor;
        private EntityPropertyState state;
        private object value;

        public EntityProperty(DbSetMetaData metaData, string propertyName, object entity, EntityPropertyState state)
        {
            // Name and Type read accessor.PropertyInfo, so the accessor must be assigned before
            // the attribute checks below use them.
            accessor = PropertyInfoHelper.GetAccessor(metaData.GetEntityProperty(propertyName));
            this.state = state;
            // The value is read from the entity only here; later changes on the entity are not
            // seen until Value is set again.
            this.value = accessor.GetValue(entity);
			

			if (metaData.GetEntityAttribute<PrimaryKeyAttribute>(Name) != null)
                immutableProperty = new ImmutableProperty();

            if (metaData.GetEntityAttribute<PrimaryKeyAttribute>(Name) != null || metaData.GetEntityAttribute<RequiredAttribute>(Name) != null)
                requiredProperty = new RequiredProperty();

            if (Type == typeof(string))
                stringProperty = new StringProperty(metaData.GetEntityAttribute<MinLengthAttribute>(Name), metaData.GetEntityAttribute<MaxLengthAttribute>(Name));

			// Also true for string properties, since string implements IEnumerable.
			isIEnumerable = typeof(IEnumerable).IsAssignableFrom(accessor.PropertyInfo.PropertyType);

			TestValueForCorrectInput(this.value);
        }

        public string Name
        {
            get { return accessor.PropertyInfo.Name; }
        }

        public Type Type
        {
            get { return accessor.PropertyInfo.PropertyType; }
        }

		public bool IsIEnumerable
		{
			get { return isIEnumerable; }
		}

        public object Value
        {
            get { return value; }
            set
            {
                // A primary-key value can be read but never replaced through Value once it is
                // captured.
                if (immutableProperty != null)
                    throw new Exception("Property value cannot be changed. (" + accessor.PropertyInfo.Name + ")");

                // Validation runs before the assignment, so a rejected value leaves the stored one
                // unchanged.
                TestValueForCorrectInput(value);

                this.value = value;
            }
        }

        public bool HasValue
        {
            // Refers to the snapshot value, not the live entity.
            get { return value != null; }
        }

        public EntityPropertyState State
        {
            get { return state; }
            set { state = value; }
        }

        public bool IsImmutable
        {
            get { return immutableProperty != null; }
        }

        public void ApplyValueToObject(object entity)
        {
            accessor.SetValue(entity, value);
        }

        public object RetrieveValueFromObject(object entity)
        {
            return accessor.GetValue(entity);
        }

        private void TestValueForCorrectInput(object newValue)
        {
            if (requiredProperty != null && !requiredProperty.IsObjectSet(newValue))
                throw new Exception("property is marked as required but object is null.");

            if (stringProperty != null && !stringProperty.IsMinimumLengthValid(newValue))
                throw new Exception("string value minimum length not met.");

            if (stringProperty != null && !stringProperty.IsMaximumLengthValid(newValue))
                throw new Exception("string value maximum length not met.");
        }
    }

}
