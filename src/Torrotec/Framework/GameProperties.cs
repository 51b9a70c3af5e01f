/*
 * Holds a game's id, parsed to a Guid once at construction, and a flag for whether session data is
 * sent.
 */
using System;
using Zenject;

namespace Torrotec.Framework {
    public class GameProperties {
        private Guid gameId;
        private bool sendSessionData;
        
        public GameProperties(string gameId, bool sendData) {
            // The Guid constructor throws on a null or malformed string, so a bad id fails here.
            this.gameId = new Guid(gameId);
            sendSessionData = sendData;
        }
        
        public Guid GameId => gameId;

        public bool SendSessionData => sendSessionData;
    }
}
