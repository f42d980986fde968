using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace DallaZa
{
   // Sends the queued items one after the other on a worker thread; the queue is kept in a folder so that
   // items not sent when the add-in shuts down are sent at the next start.
   internal static class ProcessingThread
   {
      private static readonly object sync = new object();
      private static readonly List<MailItemWrapper> queue = new List<MailItemWrapper>();
      private static readonly AutoResetEvent signal = new AutoResetEvent(false);
      private static MailItemWrapper current;
      private static Thread worker;

      private static string QueueFolderPath
      {
         // The folder is created on every access, so it exists even after being deleted.
         get { return Directory.CreateDirectory(Path.Combine(Utils.DefaultFolderPath, "Queue")).FullName; }
      }

      public static void Init()
      {
         try
         {
            // Files come back in the order the file system gives, which need not be the order they
            // were queued in.
            foreach (string filePath in Directory.GetFiles(QueueFolderPath, "*.json"))
            {
               try
               {
                  MailItemWrapper item = MailItemWrapper.Load(filePath);
                  if (item == null) continue;

                  // the temporary folder is cleared at start: write the working copies back from their saved bytes, at the
                  // paths the queued item keeps, so that they are removed after success
                  foreach (AttachmentWrapper attachment in item.Attachments.Where(a => !File.Exists(a.FilePath) && a.Bytes != null))
                     File.WriteAllBytes(attachment.FilePath, attachment.Bytes);
                  lock (sync) queue.Add(item);
               }
               catch (Exception ex) // that item stays in the folder; the others are still sent
               {
                  AddinManager.Log.AddException("ProcessingThread.Init " + filePath, ex);
               }
            }
         }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("ProcessingThread.Init", ex);
         }
         // The worker starts even when loading failed, so new items are still sent.
         start();
      }

      private static void start()
      {
         // STA for the COM objects the items use; a background thread does not keep the process
         // alive.
         worker = new Thread(run) { IsBackground = true, CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language) };
         worker.SetApartmentState(ApartmentState.STA);
         worker.Start();
         signal.Set();
      }

      private static void run()
      {
         try
         {
            while (true)
            {
               MailItemWrapper item; // current is shared with a cancel on the UI thread: the worker keeps its own reference
               lock (sync)
               {
                  current = queue.FirstOrDefault();
                  // Taking the item under the lock keeps Remove and RemoveAll from seeing it both
                  // queued and current.
                  if (current != null) queue.RemoveAt(0);
                  item = current;
               }
               if (item == null)
               {
                  // The event keeps a Set until it is consumed, so an Add made before this wait is
                  // not missed.
                  signal.WaitOne();
                  continue;
               }
               try
               {
                  Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AddinSettings.Language); // the menu may have switched it
                  item.Process();
                  lock (sync) current = null; // sent: a cancel from now on no longer takes it back
                  // The saved file goes only after success; after a failure it stays and the item
                  // is loaded again at the next start.
                  Utils.RemoveFiles(Path.Combine(QueueFolderPath, item.EntryID + ".json"));
               }
               catch (Exception ex) when (!(ex is ThreadAbortException)) // one item's failure does not stop the items queued after it
               {
                  AddinManager.Log.AddException("ProcessingThread.run", ex);
                  lock (sync) current = null;
               }
            }
         }
         catch (ThreadAbortException) { }
         catch (Exception ex)
         {
            AddinManager.Log.AddException("ProcessingThread.run", ex);
         }
      }

      public static void Add(MailItemWrapper item)
      {
         // Saved before it is queued, so a queued item always has its file.
         item.SaveToFolder(QueueFolderPath);
         lock (sync) queue.Add(item);
         signal.Set();
      }

      /// <summary>
      /// Only queued items are removed; the item being sent is not found, and false is returned.
      /// </summary>
      public static bool Remove(string entryId)
      {
         lock (sync)
         {
            if (queue.RemoveAll(item => item.EntryID == entryId) == 0) return false;
         }
         Utils.RemoveFiles(Path.Combine(QueueFolderPath, entryId + ".json"));
         return true;
      }

      // Cancel: the worker is aborted and every item it held becomes editable again.
      public static void RemoveAll()
      {
         List<MailItemWrapper> cancelled;
         lock (sync)
         {
            cancelled = new List<MailItemWrapper>(queue);
            if (current != null) cancelled.Add(current);
            queue.Clear();
            current = null;
         }
         // Called outside the lock, so the worker is never left waiting on a lock this thread
         // holds.
         stop();
         ProgressForm.HideProgress();
         foreach (MailItemWrapper item in cancelled)
         {
            Utils.RemoveFiles(Path.Combine(QueueFolderPath, item.EntryID + ".json"));
            OutlookUtils.RemoveProcessedState(item.EntryID);
         }
         // A new worker is started so later Adds are still sent.
         start();
      }

      private static void stop()
      {
         if (worker == null) return;
         worker.Abort();
         // Waits at most 5 seconds; the thread is dropped even if it has not ended.
         worker.Join(5000);
         worker = null;
      }

      public static void Dispose()
      {
         // No new worker starts here; the queue files stay, so those items are sent at the next
         // start.
         stop();
         lock (sync) queue.Clear();
      }
   }
}
