/*
 * Caches shader property IDs by name and pools material property blocks to reuse them. Borrowed
 * blocks come from a stack, and a new block is made when the stack is empty. Returned blocks are
 * cleared before being pushed, so every borrower starts with an empty block.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iron.util
{
    public static class SOLNEREXShaderUtil
    {
        static readonly Dictionary<string, int> shaderPropertyCache = new Dictionary<string, int>();
        private static readonly Stack<MaterialPropertyBlock> pooledPropertyBlocks = new Stack<MaterialPropertyBlock>();

        public static MaterialPropertyBlock GetPooledMaterialPropertyBlock()
        {
            if (pooledPropertyBlocks.Count > 0)
            {
                return pooledPropertyBlocks.Pop();
            }

            return new MaterialPropertyBlock();
        }

        public static void ReturnPooledMaterialPropertyBlock(MaterialPropertyBlock pooledBlock)
        {
            // Clearing here means a reused block carries no values from its previous user.
            pooledBlock.Clear();
            pooledPropertyBlocks.Push(pooledBlock);
        }

        public static int CachedShaderPropertyToID(string name)
        {
            int propertyID;
            // Only the first lookup of a name calls Shader.PropertyToID, and later calls read the
            // dictionary.
            if (!shaderPropertyCache.TryGetValue(name, out propertyID))
            {
                propertyID = Shader.PropertyToID(name);
                shaderPropertyCache.Add(name, propertyID);
            }

            return propertyID;
        }
    }
}
