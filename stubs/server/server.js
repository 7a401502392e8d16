// Stand-in for the game's servers: the REST API (port 3012), media (3011) and the socket.io game
// server (3013), on the host that LUDO_SERVER_HOST names (default 127.0.0.1). State is kept in
// memory, seeded from data.json; every reply is computed from the requests and that state.
const express = require('express');
const http = require('http');
const { Server } = require('socket.io');
const seed = require('./data.json');

const HOST = process.env.LUDO_SERVER_HOST || '127.0.0.1';
const state = JSON.parse(JSON.stringify(seed));

const api = express();
api.use(express.json());
api.use(express.urlencoded({ extended: true }));

const ok = (res, data, message = 'Success') => res.json({ status: 1, message, data });


api.get('/update_app', (req, res) => ok(res, state.update));
api.get('/app_version', (req, res) => ok(res, state.settings));

// An endpoint the stand-in does not serve answers as the API does for a failed request.
api.use((req, res) => res.status(404).json({ status: 0, message: 'Not found' }));

const media = express();
media.use(express.static(__dirname + '/media'));

const game = http.createServer();
const io = new Server(game);

api.listen(3012, HOST);
media.listen(3011, HOST);
game.listen(3013, HOST);
console.log(`server stand-in listening on ${HOST}: api 3012, media 3011, socket.io 3013`);
