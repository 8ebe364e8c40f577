// Stand-in for Wave Engine 2.x (not served by any registry): entity serialization. An entity is
// written as JSON (name, tag, own active and visible flags, each component's type and
// [DataMember] members, children); reading it builds new entities and components from that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WaveEngine.Framework.Services.Serialize
{
    public static class SerializerFactory
    {
        public static EntitySerializer GetSerializer<T>()
            where T : Entity
        {
            return new EntitySerializer();
        }
    }

    public class EntitySerializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        internal EntitySerializer()
        {
        }

        public void Serialize(Stream stream, Entity entity)
        {
            using (var writer = new Utf8JsonWriter(stream))
            {
                Describe(entity).WriteTo(writer);
            }
        }

        public Entity Deserialize(Stream stream)
        {
            return Build(JsonNode.Parse(stream));
        }

        private static JsonObject Describe(Entity entity)
        {
            var components = new JsonArray();
            foreach (var component in entity.Components)
            {
                var members = new JsonObject();
                foreach (var member in DataMembers(component.GetType()))
                {
                    members[member.Name] = JsonSerializer.SerializeToNode(GetValue(member, component), MemberType(member), Options);
                }

                components.Add(new JsonObject
                {
                    ["Type"] = component.GetType().AssemblyQualifiedName,
                    ["Members"] = members,
                });
            }

            return new JsonObject
            {
                ["Name"] = entity.Name,
                ["Tag"] = entity.Tag,
                ["IsActive"] = entity.OwnIsActive,
                ["IsVisible"] = entity.OwnIsVisible,
                ["Components"] = components,
                ["Children"] = new JsonArray(entity.ChildEntities.Select(c => (JsonNode)Describe(c)).ToArray()),
            };
        }

        private static Entity Build(JsonNode node)
        {
            var entity = new Entity(node["Name"]?.GetValue<string>())
            {
                Tag = node["Tag"]?.GetValue<string>(),
                OwnIsActive = node["IsActive"].GetValue<bool>(),
                OwnIsVisible = node["IsVisible"].GetValue<bool>(),
            };

            foreach (var description in node["Components"].AsArray())
            {
                var type = Type.GetType(description["Type"].GetValue<string>(), true);
                var component = (Component)Activator.CreateInstance(type, true);
                var members = description["Members"].AsObject();
                foreach (var member in DataMembers(type))
                {
                    if (members.TryGetPropertyValue(member.Name, out var value))
                    {
                        SetValue(member, component, value.Deserialize(MemberType(member), Options));
                    }
                }

                entity.AddComponent(component);
            }

            foreach (var child in node["Children"].AsArray())
            {
                entity.AddChild(Build(child));
            }

            return entity;
        }

        /// <summary>
        /// The fields and settable properties marked [DataMember], down to Component; a name hidden
        /// by a subclass is taken once.
        /// </summary>
        private static IEnumerable<MemberInfo> DataMembers(Type type)
        {
            var names = new HashSet<string>();
            for (; type != typeof(Component); type = type.BaseType)
            {
                foreach (var member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((member is FieldInfo || (member is PropertyInfo property && property.SetMethod != null)) &&
                        member.IsDefined(typeof(DataMemberAttribute)) &&
                        names.Add(member.Name))
                    {
                        yield return member;
                    }
                }
            }
        }

        private static Type MemberType(MemberInfo member)
        {
            return member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is FieldInfo field)
            {
                field.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value);
            }
        }
    }
}
