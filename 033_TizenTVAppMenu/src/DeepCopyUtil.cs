/*
 * Deep-copies objects by compiling, once per type, a lambda that constructs a new instance and
 * assigns its public read-write properties and public fields from the source. Members of class
 * types other than string are copied by calling DeepCopy on their values at copy time, so nested
 * objects are copied recursively through the same cache, while generic lists are rebuilt through
 * their collection constructor. DeepCopy checks the runtime type against T and then calls
 * GenericsDeepCopy for that runtime type, which builds or reuses the cached delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal static class DeepCopyUtil
    {
        /// <summary>
        /// Maps each type to its compiled Func&lt;T,T&gt; copier; entries are added on first use
        /// and never removed.
        /// </summary>
        private static readonly Dictionary<Type, Delegate> copyDelegateMap = new Dictionary<Type, Delegate>();

        /// <summary>
        /// Builds the TileUIJsonBase copier ahead of time, so later copies of exactly that type
        /// reuse it. Calling this again does nothing, because the key check skips an existing
        /// entry.
        /// </summary>
        public static void InitSearchExpression()
        {
            if (!copyDelegateMap.ContainsKey(typeof(TileUIJsonBase)))
            {
                copyDelegateMap.Add(typeof(TileUIJsonBase), CreateCopyExpression<TileUIJsonBase>());
            }
        }

        /// <summary>
        /// 判断类型是否相关
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepCopy<T>(this object obj)
        {
            if (obj == null)
            {
                FSLogger.ErrorC($"Copy object is null!");
                return default(T);
            }
            Type type = obj.GetType();
            MethodInfo methodInfo = null;
            if (type.IsClass && type != typeof(string))
            {
                if (type != typeof(T) && !type.IsSubclassOf(typeof(T)))
                {
                    FSLogger.ErrorC($"The type {type.Name} has no relationship with the type {typeof(T).Name}!");
                    return default(T);
                }

                // A list has no members that a copier can bind (its indexer cannot be), so it is
                // copied through its collection constructor into a new list with the same items.
                if (obj is global::System.Collections.IList && type.IsGenericType)
                {
                    return (T)Activator.CreateInstance(type, obj);
                }

                // 使用反射调用 GenericsDeepCopy<T> 方法
                methodInfo = typeof(DeepCopyUtil).GetMethod(nameof(GenericsDeepCopy))
                    ?.MakeGenericMethod(type);
            }

            if (methodInfo != null)
            {
                // 调用方法并返回结果
                return (T)methodInfo.Invoke(null, new object[] { obj });
            }

            return default;
        }

        /// <summary>
        /// 泛型类型不限制 继承关系 深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <returns></returns>
        public static T GenericsDeepCopy<T>(this T original)
        {
            if (original == null)
            {
                FSLogger.ErrorC($"Copy Class is null!");
                return default(T);
            }
            if (!copyDelegateMap.ContainsKey(typeof(T)))
            {
                copyDelegateMap.Add(typeof(T), CreateCopyExpression<T>());
            }
            return ((Func<T, T>)copyDelegateMap[typeof(T)])(original);
        }

        /// <summary>
        /// 创建深拷贝表达式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static Func<T, T> CreateCopyExpression<T>()
        {
            FSLogger.InfoC($"CreateCopyExpression {typeof(T)} Start!");
            Type type = typeof(T);
            ParameterExpression param = Expression.Parameter(type, "expression");
            List<MemberBinding> memberBindings = new List<MemberBinding>();

            // 处理属性
            foreach (var propertyInfo in type.GetProperties().Where(prop => prop.CanRead && prop.CanWrite))
            {
                FSLogger.InfoC("PropertyInfo: " + propertyInfo.Name);
                MemberExpression propertyExpression = Expression.Property(param, propertyInfo);
                Expression value = propertyExpression;

                // Members of a class type other than string go through DeepCopy, called at copy time
                // on the member value.
                if (propertyInfo.PropertyType.IsClass && propertyInfo.PropertyType != typeof(string))
                {
                    // 递归深拷贝属性值
                    value = Expression.Call(typeof(DeepCopyUtil).GetMethod(nameof(DeepCopy)).MakeGenericMethod(propertyInfo.PropertyType),
                        Expression.Convert(propertyExpression, typeof(object)));
                }
                MemberBinding propertyBinding = Expression.Bind(propertyInfo, value);
                memberBindings.Add(propertyBinding);
            }

            // 处理字段
            foreach (var fieldInfo in type.GetFields())
            {
                FSLogger.InfoC("FieldInfo: " + fieldInfo.Name);

                MemberExpression fieldExpression = Expression.Field(param, fieldInfo);
                Expression value = fieldExpression;

                if (fieldInfo.FieldType.IsClass && fieldInfo.FieldType != typeof(string))
                {
                    value = Expression.Call(typeof(DeepCopyUtil).GetMethod(nameof(DeepCopy)).MakeGenericMethod(fieldInfo.FieldType),
                        Expression.Convert(fieldExpression, typeof(object)));
                }

                MemberBinding fieldBinding = Expression.Bind(fieldInfo, value);
                memberBindings.Add(fieldBinding);
            }

            MemberInitExpression memberInit = Expression.MemberInit(Expression.New(type), memberBindings);
            FSLogger.InfoC($"CreateCopyExpression {typeof(T)} End!");
            // Compiling is the costly step, which is why callers keep the result in
            // copyDelegateMap.
            return Expression.Lambda<Func<T, T>>(memberInit, param).Compile();
        }
    }
}
