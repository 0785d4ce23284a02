// Stand-in for the Unity engine: the frame loop, game time, invokes and coroutines, plain 2D and 3D physics,
// input and the player's log. The host (the example, the tests) registers its scene, presses keys and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Call> calls = new List<Call>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static bool quit;

        // An Invoke (method) or a coroutine (routine) of a script, waiting until its due time or its request.
        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due, repeat;
            public AsyncOperation request;
        }

        internal static IEnumerable<Object> Objects(bool inactive) => all.Where(g => inactive || g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).ToList();

        internal static Call Add(Call call)
        {
            calls.Add(call);
            return call;
        }

        public static void Step(float seconds)
        {
            (Input.down, Input.next) = (Input.next, new HashSet<KeyCode>());
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Broadcast("Start");
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs once per frame here, and only when scaled time advances, unlike
                // Unity, which calls it on a fixed timestep, possibly several times or not at all
                // in a frame.
                Broadcast("FixedUpdate");
                Move();
            }
            Broadcast("Update");
            foreach (Call call in calls.ToList())
            {
                if (call.owner == null)
                {
                    calls.Remove(call);
                }
                else if (calls.Contains(call) && Time.time >= call.due && (call.request == null || call.request.isDone))
                {
                    if (call.routine != null)
                    {
                        Resume(call);
                    }
                    else
                    {
                        call.due += call.repeat;
                        if (call.repeat < 0)
                        {
                            calls.Remove(call);
                        }
                        Send(call.owner, call.method);
                    }
                }
            }
        }

        public static void Quit()
        {
            quit = true;
            Broadcast("OnApplicationQuit");
        }

        internal static void Resume(Call call)
        {
            bool more = false;
            Guard(() => more = call.routine.MoveNext());
            if (!more)
            {
                calls.Remove(call);
                return;
            }
            // Only WaitForSeconds and AsyncOperation are waited on in this stub; any other yielded
            // value resumes on the next frame, whereas Unity also waits for a yielded coroutine to
            // finish.
            call.request = call.routine.Current as AsyncOperation;
            call.due = Time.time + (call.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        // Start goes to the scripts not started yet, every other message to those started.
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in Objects(false).OfType<MonoBehaviour>())
            {
                if (!script.destroyed && script.started != (message == "Start"))
                {
                    script.started = true;
                    Send(script, message);
                }
            }
        }

        static void Send(Object target, string message, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        // An exception in a script is logged and the frame goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e is TargetInvocationException invocation ? invocation.InnerException : e);
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b, float margin)
        {
            Vector3 distance = a.transform.position - b.transform.position;
            return Math.Abs(distance.x) < (a.size.x + b.size.x) / 2 + margin && Math.Abs(distance.y) < (a.size.y + b.size.y) / 2 + margin;
        }

        // Bodies fall and move by their velocity; a 2D body that meets a box below it stops on it.
        static void Move()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity += Physics.gravity * dt;
                body.transform.position += body.velocity * dt;
            }
            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity += (Physics2D.gravity * body.gravityScale + body.force * (1 / body.mass)) * dt;
                body.force = new Vector2(0, 0);
                body.transform.position += (Vector3)(body.velocity * dt);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                foreach (BoxCollider2D other in boxes.Where(b => box != null && b != box && Overlap(box, b, -0.001f) && b.transform.position.y < body.transform.position.y))
                {
                    Vector3 at = body.transform.position;
                    body.transform.position = new Vector3(at.x, other.transform.position.y + (box.size.y + other.size.y) / 2, at.z);
                    body.velocity = new Vector2(0, 0);
                }
            }
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>(
                from a in boxes from b in boxes where a != b && Overlap(a, b, 0.01f) select (a, b));
            // Each newly overlapping pair of boxes gets OnCollisionEnter2D even when neither has a
            // Rigidbody2D, unlike Unity, which needs a Rigidbody2D on at least one side.
            foreach ((BoxCollider2D self, BoxCollider2D other) in touching.Except(contacts))
            {
                foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>())
                {
                    Send(script, "OnCollisionEnter2D", new Collision2D(other.gameObject));
                }
            }
            contacts = touching;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // The host presses a key for the next frame.
        public static void Press(KeyCode key) => next.Add(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string dataPath { get; set; }

        public static void Quit() => Engine.Quit();
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.Objects(true).OfType<T>().ToArray();
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Tests only each collider's transform position against the radius, unlike Unity, which
        /// tests the collider's shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task task;

        public bool isDone => task.IsCompleted;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the host's scene, built again by LoadScene
        public static System.Action build;

        /// <summary>
        /// Clears and rebuilds the host's scene at once and ignores the index, unlike Unity, which
        /// completes the load on the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject obj in Engine.all.ToList())
            {
                if (obj != null)
                {
                    Object.DestroyImmediate(obj);
                }
            }
            build();
        }
    }
}
