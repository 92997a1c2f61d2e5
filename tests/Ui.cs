using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

// The windows share one display and Application.OpenForms, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ThemedTestApp.Tests
{
    /// <summary>
    /// What the tests share: the private members of a window, answers to the dialogs it opens,
    /// and made images.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action test in Work.GetConsumingEnumerable()) test(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs a test that opens windows on the one thread that holds them all: Mono's windows
        /// can stall when they are made on several threads.
        /// </summary>
        public static void Run(Action test)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (failure != null) failure.Throw();
        }

        /// <summary>
        /// The value of a field, or else of a property, of owner, public or not.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = owner.GetType().GetField(name, any);
            return (T)(field != null ? field.GetValue(owner) : owner.GetType().GetProperty(name, any).GetValue(owner));
        }

        /// <summary>
        /// Raises an event of a control through its own On... method, as a user's action would.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Lets the windows run until done() holds, or fails after a minute.
        /// </summary>
        public static void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddMinutes(1);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
            Xunit.Assert.True(done());
        }

        /// <summary>
        /// Calls act with the next window that opens, from a timer running inside that window's
        /// own modal loop.
        /// </summary>
        public static void Answer(Action<Form> act)
        {
            List<Form> known = Application.OpenForms.Cast<Form>().ToList();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            int idle = 0;
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !known.Contains(f) && f.Visible);
                // The dialog is answered once it has been seen idle on three ticks in a row.
                idle = (dialog == null || Busy(dialog)) ? 0 : idle + 1;
                if (idle < 3) return;
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Whether Mono's file dialog is still busy on its own threads, reading its folder or
        /// drawing thumbnails of the images in it: a button pressed before they are done can
        /// deadlock the dialog.
        /// </summary>
        static bool Busy(Form dialog)
        {
            foreach (Control view in All(dialog).Where(c => c.GetType().Name == "MWFFileView"))
            {
                Thread reader = Private(Private(view, "vfs"), "worker") as Thread;
                if (reader != null && reader.IsAlive) return true;
                object thumbnails = Private(Private(view, "thumbCreator"), "lockobject");
                if (thumbnails == null) continue;
                if (!Monitor.TryEnter(thumbnails)) return true;
                Monitor.Exit(thumbnails);
            }
            return false;
        }

        static object Private(object owner, string name)
        {
            FieldInfo field = owner == null ? null : owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? null : field.GetValue(owner);
        }

        /// <summary>
        /// Types text into the next dialog's first editable box and presses its button; then
        /// answers the window that this opens with next, if given.
        /// </summary>
        public static void AnswerWith(string text, string button, Action<Form> next = null)
        {
            Answer(dialog =>
            {
                Control box = All(dialog).First(c => c is TextBox || c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
                box.Text = text;
                if (next != null) Answer(next);
                Press(dialog, button);
            });
        }

        public static void Press(Form dialog, string button)
        {
            ((Button)All(dialog).First(c => c is Button && c.Text == button)).PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public static Bitmap Made(int width, int height, Func<int, int, Color> pixel)
        {
            Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    image.SetPixel(x, y, pixel(x, y));
            return image;
        }

        /// <summary>
        /// An 8bpp grey image holding values row by row.
        /// </summary>
        public static unsafe Bitmap Grey(int width, params byte[] values)
        {
            int height = values.Length / width;
            Bitmap image = AForge.Imaging.Image.CreateGrayscaleImage(width, height);
            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            for (int i = 0; i < values.Length; i++)
                ((byte*)data.Scan0)[(i / width) * data.Stride + i % width] = values[i];
            image.UnlockBits(data);
            return image;
        }

        /// <summary>
        /// The bytes of an 8bpp image, row by row.
        /// </summary>
        public static unsafe byte[] Bytes(Bitmap image)
        {
            byte[] values = new byte[image.Width * image.Height];
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            for (int i = 0; i < values.Length; i++)
                values[i] = ((byte*)data.Scan0)[(i / image.Width) * data.Stride + i % image.Width];
            image.UnlockBits(data);
            return values;
        }

        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Saved(Bitmap image)
        {
            string path = Path.Combine(Folder(), "made.png");
            image.Save(path, ImageFormat.Png);
            return path;
        }
    }
}
