/*
 * Keeps the on-screen announcements for joins, leaves, frags and the host ending the session.
 * Messages come from a fixed pool of 20 and are built into each notification's reusable message
 * text. Update advances each notification and drops it once it reports completion. Draw renders
 * each surviving message centred at its own position, as an outline pass followed by a fill pass.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.dreamwagon.axe;

namespace mayhem
{
    /// <summary>
    /// Holds the on-screen join, leave, frag and session-end messages. Each message is removed once it
    /// reports itself completed.
    /// </summary>
    public class NotifyQueue
    {
        public List<Notification> notifications = new List<Notification>();
        /// <summary>
        /// Scratch list reused on every Update, so that completed items are collected first and
        /// removed only after the index loop has finished.
        /// </summary>
        public List<Notification> notificationsToRemove = new List<Notification>();

        /// <summary>
        /// Pool backed by a 20-slot array, which uses Notification.Create to make instances.
        /// </summary>
        public Pool<Notification> notificationPool = new Pool<Notification>(new Notification[20], Notification.Create);
        
        /// <summary>
        /// Suffixes that follow the gamer tag, so a join reads as the tag followed by " has
        /// joined!".
        /// </summary>
        public static string join = " has joined!";
        public static string leave = " has left!";
        public static string frag = " was fragged!";
        public static string sessionEnd = "Session ended by Host!";

        public void Update(GameTime gameTime)
        {
            notificationsToRemove.Clear();
            int i;
            for (i = 0; i < notifications.Count; i++)
            {
                notifications[i].Update(gameTime);
                if (notifications[i].IsCompleted())
                {
                    notificationsToRemove.Add(notifications[i]);
                }
            }
            // Removal happens in a second pass, because removing during the first loop would shift
            // the list and skip the element after each removed one.
            for (i = 0; i < notificationsToRemove.Count; i++)
            {
                notifications.Remove(notificationsToRemove[i]);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            for (int i = 0; i < notifications.Count; i++)
            {
                // The outline is drawn first, at a larger outline size, so that the fill text
                // drawn next sits on top of it.
                Fonts.DrawCenteredTextOutline(spriteBatch, Fonts.Orion24, notifications[i].message.ToString(), notifications[i].Position, notifications[i].outline,1.2f,1.5f);
                Fonts.DrawCenteredText(spriteBatch, Fonts.Orion24, notifications[i].message.ToString(), notifications[i].Position, notifications[i].color, 1.2f);
            }
        }

        public void AddNotification(NotifyType type, string gamerTag)
        {            
            // Pooled notifications are reused, so Reset and the Length = 0 clear below wipe
            // whatever the previous use left behind.
            Notification note = notificationPool.alloc();
            note.Reset();
            switch (type)
            {
                case NotifyType.JOIN:
                    note.message.Length = 0;
                    note.message.Append(gamerTag);
                    note.message.Append(join);
                    break;
                case NotifyType.LEAVE:
                    note.message.Length = 0;
                    note.message.Append(gamerTag);
                    note.message.Append(leave);
                    break;
                // The host-ended message ignores gamerTag and always uses the fixed sessionEnd
                // text.
                case NotifyType.SESSIONEND:
                    note.message.Length = 0;
                    note.message.Append(sessionEnd);
                    break;
                case NotifyType.FRAG:
                    note.message.Length = 0;
                    note.message.Append(gamerTag);
                    note.message.Append(frag);
                    break;
            }
            // The notification becomes visible from the next Draw and stays until IsCompleted
            // reports true in Update.
            notifications.Add(note);
        }
    }
}
