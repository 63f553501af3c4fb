/*
 * Maps interface types to single shared instances. Only IJsonSerializer is registered, so Resolve
 * for any other type throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using JalviNo.eShop.FrameWorkLib.Serializing;

namespace JalviNo.eShop.FrameWorkLib.Components
{
    /// <summary>
    /// 组件容器：按接口取得其实现
    /// </summary>
    public static class ObjectContainer
    {
        private static readonly Dictionary<Type, object> components = new Dictionary<Type, object>
        {
            { typeof(IJsonSerializer), new NewtonsoftJsonSerializer() }
        };

        public static T Resolve<T>()
        {
            // Every call returns the same instance.
            return (T)components[typeof(T)];
        }
    }
}
