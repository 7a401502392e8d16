// Stand-in for the game's servers: the REST API (port 3012), media (3011) and the socket.io game
// server (3013), on the host that LUDO_SERVER_HOST names (default 127.0.0.1). State is kept in
// memory, seeded from data.json; every reply is computed from the requests and that state. Each
// part of the API is a file beside this one, given the shared context below.
const express = require('express');
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');
const seed = require('./data.json');

const HOST = process.env.LUDO_SERVER_HOST || '127.0.0.1';
const state = JSON.parse(JSON.stringify(seed));

const api = express();
api.use(express.json());
api.use(express.urlencoded({ extended: true }));

const ok = (res, data, message = 'Success') => res.json({ status: 1, message, data });
const fail = (res, message, status = 0) => res.json({ status, message });

// Sessions: a token is valid only while the server holds it for a user.
const sessions = {};
const newToken = (user) => {
  const token = crypto.randomBytes(24).toString('hex');
  sessions[token] = user.numeric_id;
  return token;
};
const endSession = (token) => delete sessions[token];
const byToken = (token) => (token && state.users.find((u) => u.numeric_id === sessions[token])) || null;
// The signed-in user of a request (its token in the body or the query), or a refusal sent.
const auth = (req, res) => {
  const user = byToken((req.body && req.body.token) || req.query.token);
  if (!user) fail(res, 'Invalid token, please login again.');
  return user;
};

// A user as the game's LoginModel.Data reads it.
const userData = (u, token) => ({
  name: u.name, display_name: u.display_name, username: u.username, profilepic: u.profilepic,
  avatar: u.avatar, otp_verified: !!u.mobileno, numeric_id: u.numeric_id, email_verified: !!u.google_id,
  main_wallet: u.main_wallet, win_wallet: u.win_wallet, token, referral_code: u.referral_code,
  referred_by: u.referred_by, mobileno: u.mobileno, total_match: u.total_match, total_win: u.total_win,
  google_id: u.google_id, is_google_sign_in: !!u.google_id, last_name: '', email: u.email || '', facebook_id: '',
});

// The records the parts share. A transaction: { numeric_id, txn_mode (deposit, withdraw,
// scratch_card, bonus or game), txn_amount, is_status (S, P or F), created_at (epoch ms), ... }.
// A finished game: { room, type ('2', '4' or 'PVT'), room_fee, no_of_players, created_at,
// players: [{ numeric_id, name, rank, amount }] }.
const addTransaction = (user, txn_mode, txn_amount, is_status = 'S', extra = {}) => {
  const txn = { id: state.transactions.length + 1, numeric_id: user.numeric_id, txn_mode, txn_amount, is_status, created_at: Date.now(), ...extra };
  state.transactions.push(txn);
  return txn;
};

// A user's finished games, each with the user's own row: [{ game, me }].
const gamesOf = (user) => state.games.map((game) => ({ game, me: game.players.find((p) => p.numeric_id === user.numeric_id) })).filter((x) => x.me);

const ctx = { api, io: null, state, ok, fail, auth, byToken, newToken, endSession, userData, addTransaction, gamesOf, HOST };

const game = http.createServer();
ctx.io = new Server(game);

for (const part of ['accounts', 'history', 'signin', 'home', 'wallet', 'game']) require('./' + part)(ctx);

// An endpoint the stand-in does not serve answers as the API does for a failed request.
api.use((req, res) => res.status(404).json({ status: 0, message: 'Not found' }));

const media = express();
media.use(express.static(__dirname + '/media'));

api.listen(3012, HOST);
media.listen(3011, HOST);
game.listen(3013, HOST);
console.log(`server stand-in listening on ${HOST}: api 3012, media 3011, socket.io 3013`);
module.exports = ctx;
