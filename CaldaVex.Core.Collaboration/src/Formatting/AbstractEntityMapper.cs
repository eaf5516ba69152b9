/*
 * Looks up an output value for each input value in a fixed dictionary. Each input is checked first
 * by a subclass through AssertEntityValid. Map runs that check, confirms the key through CanMap,
 * and then indexes the dictionary. A missing key therefore surfaces as an ArgumentException that
 * quotes the input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public abstract class AbstractEntityMapper<TIn, TOut> : IEntityMapper<TIn, TOut>
    {
        private readonly IReadOnlyDictionary<TIn, TOut> entityMap;

        /// <summary>
        /// Both Map and CanMap call this before any lookup, so a single Map call runs it twice.
        /// </summary>
        protected abstract void AssertEntityValid(TIn entity);

        protected AbstractEntityMapper(IDictionary<TIn, TOut> entityMap)
        {
            AssertionHelper.NotNull(entityMap, "entityMap");
            // ReadOnlyDictionary wraps the caller's dictionary rather than copying it, so later
            // changes to that dictionary still show through.
            this.entityMap = new ReadOnlyDictionary<TIn, TOut>(entityMap);
        }

        protected AbstractEntityMapper(IReadOnlyDictionary<TIn, TOut> entityMap)
        {
            AssertionHelper.NotNull(entityMap, "entityMap");
            this.entityMap = entityMap;
        }

        public TOut Map(TIn entity)
        {
            AssertEntityValid(entity);
            if (!CanMap(entity))
            {
                throw new ArgumentException($"Cannot find matching entity for '{entity}'.");
            }

            return entityMap[entity];
        }

        public bool CanMap(TIn entity)
        {
            AssertEntityValid(entity);
            return entityMap.ContainsKey(entity);
        }
    }
}
