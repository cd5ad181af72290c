// Stand-in for the Unity player loop, which the host drives: the scene load, Awake/OnEnable/Start,
// FixedUpdate and Update, coroutines, tweens, delayed destruction and the cloning of prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static string s_sceneToLoad;
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_unwoken = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<GameObject, float>> s_destroys = new List<KeyValuePair<GameObject, float>>();
        private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static int s_holdWake;

        // Every live GameObject, prefabs included, in the order of creation.
        public static IReadOnlyList<GameObject> objects
        {
            get { return s_objects; }
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (Runs(behaviour) && !behaviour.m_started && !IsDestroying(behaviour.gameObject))
                {
                    behaviour.m_started = true;
                    Call(behaviour, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per Frame, just before Update. Unity runs FixedUpdate
            // on its own fixed timestep, zero or more times per frame.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
                {
                    if (Runs(behaviour) && behaviour.m_started)
                    {
                        Call(behaviour, message, null);
                    }
                }
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in s_coroutines.ToArray())
            {
                WWW download = coroutine.Value.Current as WWW;
                // Only an unfinished WWW holds a coroutine back; any other yielded value, such as
                // a WaitForSeconds or a nested routine, resumes it on the next frame. Only a
                // destroyed owner stops it here, whereas Unity waits on those yield instructions
                // and also stops coroutines when the object is deactivated.
                if (!coroutine.Key || (download == null || download.isDone) && !coroutine.Value.MoveNext())
                {
                    s_coroutines.Remove(coroutine);
                }
            }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            DestroyDue();
            if (s_sceneToLoad != null)
            {
                LoadNow();
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static bool IsDestroying(GameObject gameObject)
        {
            return s_destroys.Exists(d => ReferenceEquals(d.Key, gameObject) && d.Value <= Time.time);
        }

        // Destroys all but the objects kept with DontDestroyOnLoad, then builds the scene and wakes it.
        private static void LoadNow()
        {
            string sceneName = s_sceneToLoad;
            s_sceneToLoad = null;
            foreach (GameObject gameObject in s_objects.ToArray())
            {
                if (gameObject && gameObject.transform.parent == null && !gameObject.m_dontDestroyOnLoad)
                {
                    DestroyNow(gameObject);
                }
            }
            s_holdWake++;
            SceneManagement.SceneManager.scenes[sceneName]();
            s_holdWake--;
            Wake();
            DestroyDue();
        }

        internal static void Added(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                s_behaviours.Add(behaviour);
                s_unwoken.Add(behaviour);
                Wake();
            }
        }

        internal static void Activated(GameObject gameObject)
        {
            foreach (Component component in gameObject.m_components)
            {
                if (component is MonoBehaviour behaviour && behaviour.m_awoken && behaviour.enabled)
                {
                    Call(behaviour, "OnEnable", null);
                }
            }
            Wake();
        }

        // Awake and OnEnable for each behaviour that is active and not awake yet, unless a scene or a clone is being built.
        private static void Wake()
        {
            if (s_holdWake > 0)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in s_unwoken.ToArray())
            {
                if (!behaviour)
                {
                    s_unwoken.Remove(behaviour);
                }
                else if (behaviour.gameObject.activeInHierarchy && !behaviour.m_awoken)
                {
                    s_unwoken.Remove(behaviour);
                    behaviour.m_awoken = true;
                    Call(behaviour, "Awake", null);
                    if (behaviour.enabled)
                    {
                        Call(behaviour, "OnEnable", null);
                    }
                }
            }
        }

        private static void DestroyDue()
        {
            foreach (KeyValuePair<GameObject, float> destroy in s_destroys.ToArray())
            {
                if (destroy.Value <= Time.time)
                {
                    s_destroys.Remove(destroy);
                    DestroyNow(destroy.Key);
                }
            }
        }

        internal static void Destroy(GameObject gameObject, float delay)
        {
            s_destroys.Add(new KeyValuePair<GameObject, float>(gameObject, Time.time + delay));
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (!gameObject)
            {
                return;
            }
            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent.m_children.Remove(gameObject.transform);
            }
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            // Destroyed objects and components are only flagged and removed from the lists, with
            // no OnDisable or OnDestroy message, unlike Unity.
            gameObject.m_destroyed = true;
            s_objects.Remove(gameObject);
            foreach (Component component in gameObject.m_components)
            {
                component.m_destroyed = true;
                s_behaviours.Remove(component as MonoBehaviour);
            }
            foreach (Transform child in gameObject.transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                s_coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
            }
        }

        // Calls a message method (private too) as Unity does; an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + behaviour.GetType().Name + "." + methodName + ": " + e.InnerException);
            }
        }

        // A deep copy of the original with its children and components, references inside it pointed at the copy.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            s_holdWake++;
            GameObject clone = CloneTree(original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            clone.name = original.name + "(Clone)";
            s_holdWake--;
            Wake();
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.m_activeSelf = original.m_activeSelf;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            foreach (Component component in original.m_components)
            {
                if (!(component is Transform))
                {
                    copies[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in original.transform.m_children)
            {
                CloneTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        private static void CopyFields(Object original, Object copy, Dictionary<Object, Object> copies)
        {
            if (original is Behaviour behaviour)
            {
                ((Behaviour)copy).enabled = behaviour.enabled;
            }
            for (Type type = original.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(original);
                    Object reference = value as Object;
                    Object mapped;
                    if (reference != null && copies.TryGetValue(reference, out mapped))
                    {
                        value = mapped;
                    }
                    // Every instance field is copied, private and unserialized ones too, and
                    // arrays, lists and other non-Object references end up shared with the
                    // original. Unity's Instantiate copies serialized fields only and gives the
                    // clone its own serialized arrays and lists.
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
