// The game server: public and private tables over socket.io (port 3013), played by the rules the
// game's boards use (a six leaves the yard, 57 steps from the start square to home, captures off
// the safe squares, a six, a capture or a token home rolls again). The clients roll their own
// dice and send them. Times are in game seconds; LUDO_GAME_SPEED runs this clock faster, as a
// raised Time.timeScale does the game's. Also the REST get_entry_fees.
module.exports = (ctx) => {
  const { api, io, state, ok, fail, byToken, addTransaction } = ctx;
  const speed = Number(process.env.LUDO_GAME_SPEED) || 1;
  const later = (seconds, fn) => setTimeout(fn, (seconds * 1000) / speed);
  const setting = (key, fallback) => (state.settings[key] !== undefined ? state.settings[key] : fallback);

  const SEATS = { 2: [0, 2], 3: [0, 1, 2], 4: [0, 1, 2, 3] };
  const SAFE = [0, 8, 13, 21, 26, 34, 39, 47]; // on the ring, the same for every seat
  const HOME = 56;
  const tables = {};
  let lastRoom = 1000;

  const fees = () => String(state.settings.entryFees || '').split(',').map((f) => f.trim()).filter(Boolean);
  const typeOf = (t) => (t.room_type === 'PUB' ? String(t.no_of_players) : 'PVT');
  const seated = (t) => t.users.filter((u) => u.is_active);
  const playing = (t) => seated(t).filter((u) => !u.is_left && !u.is_done);
  const balance = (user) => user.main_wallet + user.win_wallet;
  const userOf = (socket, token) => byToken(token) || state.users.find((u) => u.numeric_id === socket.data.user) || null;
  // The table a user sits at and has not left, while its game runs or waits.
  const tableOf = (user) => user && Object.values(tables).find((t) => !t.over && t.users.some((u) => u.numeric_id === String(user.numeric_id) && !u.is_left));
  const userById = (id) => state.users.find((u) => String(u.numeric_id) === String(id));
  const seatOf = (t, user) => t.users.find((u) => u.numeric_id === String(user.numeric_id));

  const emptySeat = (position) => ({
    id: '', numeric_id: '', name: '', profile_pic: '', avatar: 0, position, is_active: false, is_left: false,
    is_done: false, life: 3, rank: 0, tokens: [-1, -1, -1, -1],
  });
  const tableView = (t) => ({
    room: t.room, created_by: t.created_by, numeric_created_by: t.numeric_created_by, room_fee: t.room_fee,
    no_of_players: t.no_of_players, room_type: t.room_type, current_turn: t.current_turn, users: t.users,
  });
  const tokenList = (t) => seated(t).map((u) => ({ user_id: u.id, tokens: u.tokens }));
  const lobbyLeft = (t) => Math.max(0, Math.ceil(t.lobbyEnds - now()));
  const now = () => (Date.now() * speed) / 1000;

  // Live counts: seated players at unfinished tables, per type and fee, for every fee on offer.
  const counts = () => {
    const count = {};
    for (const type of ['2', '4', 'PVT']) {
      count[type] = fees().map((fee) => ({
        room_fee: Number(fee),
        count: Object.values(tables).filter((t) => !t.over && typeOf(t) === type && t.room_fee === Number(fee))
          .reduce((n, t) => n + playing(t).length, 0),
      }));
    }
    return { status: 1, message: 'Success', count };
  };
  const pushCounts = () => io.emit('get_online_by_room_fee', counts());

  api.post('/get_entry_fees', (req, res) => {
    const type = String(req.body.type || '');
    if (!['2', '4', 'PVT'].includes(type)) return fail(res, 'Invalid type.');
    const entryFees = fees().map((fee) => ({
      fee,
      totalPlayers: Object.values(tables).filter((t) => !t.over && typeOf(t) === type && t.room_fee === Number(fee))
        .reduce((n, t) => n + playing(t).length, 0),
    }));
    ok(res, { entryFees });
  });

  const newTable = (user, no_of_players, room_fee, room_type) => {
    const t = {
      room: String(++lastRoom), room_type, room_fee, no_of_players, created_by: '', numeric_created_by: '',
      current_turn: 0, users: [0, 1, 2, 3].map(emptySeat), started: false, over: false, dice: 0,
      turn_type: 'roll', turnEnds: 0, created_at: Date.now(), leavers: [],
    };
    if (room_type === 'PVT') {
      t.created_by = String(user.numeric_id);
      t.numeric_created_by = String(user.numeric_id);
    }
    tables[t.room] = t;
    return t;
  };

  // Seats the user (paying the fee) and tells the others; the lobby times out on public tables.
  const seat = (socket, t, user) => {
    const position = SEATS[t.no_of_players].find((p) => !t.users[p].is_active);
    let fee = t.room_fee;
    const fromMain = Math.min(fee, user.main_wallet);
    user.main_wallet -= fromMain;
    user.win_wallet -= fee - fromMain;
    Object.assign(t.users[position], {
      id: String(user.numeric_id), numeric_id: String(user.numeric_id), name: user.display_name || user.name,
      profile_pic: user.profilepic, avatar: user.avatar, is_active: true,
    });
    socket.join(t.room);
    if (!t.lobbyEnds) {
      t.lobbyEnds = now() + setting('lobby_time', 60);
      if (t.room_type === 'PUB') t.lobbyTimer = later(setting('lobby_time', 60), () => abort(t));
    }
    socket.to(t.room).emit('playerJoin', {
      room: t.room, position, name: t.users[position].name, numeric_id: user.numeric_id,
      profile: user.profilepic, avatar: user.avatar,
    });
    pushCounts();
    return position;
  };
  const seatReply = (t, position) => ({ status: 1, message: 'Success', position, timerStart: lobbyLeft(t), game_started: t.started, table: tableView(t) });

  // A lobby that does not fill: everyone gets the fee back.
  const abort = (t) => {
    if (t.started || t.over) return;
    t.over = true;
    for (const u of seated(t)) refund(t, u);
    io.to(t.room).emit('startGameAbort', { status: 1, message: 'Not enough players joined.', table: tableView(t) });
    pushCounts();
  };
  const refund = (t, seatUser) => {
    const user = userById(seatUser.numeric_id);
    if (user) user.main_wallet += t.room_fee;
  };

  const startGame = (t) => {
    if (t.started || t.over) return;
    clearTimeout(t.lobbyTimer);
    t.started = true;
    t.current_turn = seated(t)[0].position;
    t.turn_type = 'roll';
    t.dice = 0;
    io.to(t.room).emit('startGame', { room: t.room, status: 1, message: 'Game started', position: t.current_turn, dice: 0, game_started: true, table: tableView(t) });
    startTurnTimer(t);
  };

  // The ring square of a seat's step, or -1 in the yard and the home column.
  const ring = (position, step) => (step < 0 || step > 50 ? -1 : (step + 13 * position) % 52);
  const canMove = (u, token, dice) => (u.tokens[token] === -1 ? dice === 6 : u.tokens[token] >= 0 && u.tokens[token] + dice <= HOME);
  const movable = (u, dice) => [0, 1, 2, 3].filter((i) => canMove(u, i, dice));

  // Moves a token; returns { killed, home, steps } after capturing lone tokens of other seats.
  const move = (t, u, token, dice) => {
    const from = u.tokens[token];
    u.tokens[token] = from === -1 ? 0 : from + dice;
    const square = ring(u.position, u.tokens[token]);
    const killed = [];
    if (square >= 0 && !SAFE.includes(square)) {
      for (const other of playing(t)) {
        if (other === u) continue;
        const here = [0, 1, 2, 3].filter((i) => ring(other.position, other.tokens[i]) === square);
        if (here.length === 1) killed.push({ user: other.position, token: here[0], from: other.tokens[here[0]] });
      }
    }
    for (const k of killed) t.users[k.user].tokens[k.token] = -1;
    return { killed, home: u.tokens[token] === HOME, steps: from === -1 ? 1 : dice };
  };

  // After a move: the seat's finish, the end of the game, or the next roll once the boards have
  // walked the token (0.2 s on each square from the start one, 0.3 s before, 1 s for a token
  // home, 0.03 s a square for a captured one), with room for the phones' frames.
  const afterMove = (t, u, result, dice) => {
    const wait = 1 + 0.3 * (result.steps + 1) + (result.home ? 1 : 0) + (result.killed.length ? 0.05 * Math.max(...result.killed.map((k) => k.from + 1)) : 0);
    if (u.tokens.every((s) => s === HOME) && !u.is_done) {
      u.is_done = true;
      u.rank = t.users.filter((s) => s.rank > 0).length + 1;
      io.to(t.room).emit('complete_turn', { room: t.room, player_position: u.position, rank: u.rank });
    }
    t.turn_type = 'wait';
    clearTimeout(t.turnTimer);
    later(wait, () => {
      if (t.over) return;
      if (playing(t).length <= 1) return endGame(t);
      const again = !u.is_done && !u.is_left && (dice === 6 || result.killed.length > 0 || result.home);
      nextRoll(t, again ? u.position : nextSeat(t, u.position));
    });
  };
  const nextSeat = (t, from) => {
    for (let i = 1; i <= 4; i++) {
      const u = t.users[(from + i) % 4];
      if (u.is_active && !u.is_left && !u.is_done) return u.position;
    }
    return from;
  };
  const nextRoll = (t, position) => {
    t.current_turn = position;
    t.turn_type = 'roll';
    io.to(t.room).emit('make_diceroll', { room: t.room, position, dices_rolled: [t.dice], dice: t.dice, tokens: tokenList(t) });
    startTurnTimer(t);
  };

  // A turn not played in time costs a life and the server plays it; with no life left the seat is out.
  const startTurnTimer = (t) => {
    clearTimeout(t.turnTimer);
    t.turnEnds = now() + setting('turn_time', 15);
    const turn = t.current_turn;
    t.turnTimer = later(setting('turn_time', 15), () => {
      if (t.over || t.current_turn !== turn) return;
      const u = t.users[turn];
      u.life -= 1;
      io.to(t.room).emit('life_deduct', { room: t.room, position: turn });
      if (u.life <= 0) return leave(t, u);
      const rolled = t.turn_type === 'roll';
      if (rolled) t.dice = 1 + Math.floor(Math.random() * 6);
      const token = movable(u, t.dice)[0];
      io.to(t.room).emit('auto_move_dice', { room: t.room, position: turn, dice: t.dice, token_index: token === undefined ? -1 : token, current_turn_type: rolled ? 'roll' : 'move' });
      if (token === undefined) {
        t.turn_type = 'wait';
        return later(1.5, () => !t.over && nextRoll(t, nextSeat(t, turn)));
      }
      later(rolled ? 1 : 0, () => !t.over && afterMove(t, u, move(t, u, token, t.dice), t.dice));
    });
  };

  // A seat leaves: the others are told; a game left with one player ends.
  const leave = (t, u) => {
    if (!t.started) {
      refund(t, u);
      io.to(t.room).emit('playerLeft', { room: t.room, position: u.position });
      t.users[u.position] = emptySeat(u.position);
      if (!seated(t).length) t.over = true;
      return pushCounts();
    }
    u.is_left = true;
    u.is_done = true;
    t.leavers.push(u);
    io.to(t.room).emit('playerLeft', { room: t.room, position: u.position });
    pushCounts();
    if (playing(t).length <= 1) return endGame(t);
    if (t.current_turn === u.position) nextRoll(t, nextSeat(t, u.position));
  };

  // Ranks every seated player (finished ones first, then those still playing, then those who
  // left, the last to leave first), pays the winner and records the finished game.
  const endGame = (t) => {
    if (t.over) return;
    t.over = true;
    clearTimeout(t.turnTimer);
    const rank = t.users.filter((s) => s.rank > 0).length;
    const unranked = playing(t).concat(t.leavers.filter((u) => !u.rank).reverse());
    unranked.forEach((u, i) => { u.rank = rank + i + 1; });
    const prize = (t.room_fee * t.no_of_players * setting('winning_bonus', 90)) / 100;
    const game_data = seated(t).map((u) => ({ player_index: u.position, name: u.name, numeric_id: u.numeric_id, rank: u.rank, amount: u.rank === 1 ? prize : 0 }));
    for (const row of game_data) {
      const user = userById(row.numeric_id);
      if (!user) continue;
      user.total_match += 1;
      if (row.rank === 1) {
        user.total_win += 1;
        user.win_wallet += prize;
        addTransaction(user, 'game', prize, 'S', { room: t.room });
      }
    }
    state.games.push({
      room: t.room, type: typeOf(t), room_fee: t.room_fee, no_of_players: t.no_of_players, created_at: Date.now(),
      players: game_data.map(({ numeric_id, name, rank, amount }) => ({ numeric_id: Number(numeric_id), name, rank, amount })),
    });
    io.to(t.room).emit('end_game', { room: t.room, game_data });
    pushCounts();
  };

  // What a player who comes back needs: the table, the turn, the die and how long the turn has left.
  const previous = (t, u) => ({
    dice: t.dice, status: 1, message: 'Success', position: u.position, timerStart: lobbyLeft(t), game_started: t.started,
    turn_start_at: Math.max(0, t.turnEnds - now()), current_turn_type: t.turn_type === 'move' ? 'move' : 'roll', table: tableView(t),
  });

  io.on('connection', (socket) => {
    const reply = (ack, data) => typeof ack === 'function' && ack(data);

    socket.on('join', (data, ack) => {
      const user = byToken(data && data.token);
      if (!user) return reply(ack, { status: 0, message: 'Invalid token, please login again.' });
      socket.data.user = user.numeric_id;
      const t = tableOf(user);
      if (t) {
        socket.join(t.room);
        seatOf(t, user).background = false;
      }
      reply(ack, { status: 1, message: 'Success', joined: t ? 1 : 0 });
    });

    socket.on('get_online_by_room_fee', (data, ack) => reply(ack, counts()));

    socket.on('joinPublicTabel', (data, ack) => {
      const user = userOf(socket, data.token);
      const no_of_players = Number(data.no_of_players);
      const room_fee = Number(data.room_fee);
      if (!user) return reply(ack, { status: 0, message: 'Invalid token, please login again.' });
      if (!SEATS[no_of_players] || no_of_players === 3 || !fees().map(Number).includes(room_fee)) return reply(ack, { status: 0, message: 'No such table.' });
      if (tableOf(user)) return reply(ack, { status: 0, message: 'You are already playing a game.' });
      if (balance(user) < room_fee) return reply(ack, { status: 0, message: 'Insufficient balance.' });
      const t = Object.values(tables).find((x) => !x.over && !x.started && x.room_type === 'PUB' && x.no_of_players === no_of_players && x.room_fee === room_fee)
        || newTable(user, no_of_players, room_fee, 'PUB');
      const position = seat(socket, t, user);
      reply(ack, seatReply(t, position));
      if (seated(t).length === t.no_of_players) later(1, () => startGame(t));
    });

    socket.on('createTable', (data, ack) => {
      const user = userOf(socket, data.token);
      const no_of_players = Number(data.no_of_players);
      const room_fee = Number(data.room_fee);
      if (!user) return reply(ack, { status: 0, message: 'Invalid token, please login again.' });
      if (!SEATS[no_of_players] || !fees().map(Number).includes(room_fee)) return reply(ack, { status: 0, message: 'No such table.' });
      if (balance(user) < room_fee) return reply(ack, { status: 0, message: 'Insufficient balance.' });
      const t = newTable(user, no_of_players, room_fee, 'PVT');
      reply(ack, { status: 1, message: 'Room created', room: t.room });
    });

    socket.on('joinTable', (data, ack) => {
      const user = userOf(socket, data.token);
      const t = tables[String(data.room)];
      if (!user) return reply(ack, { status: 0, message: 'Invalid token, please login again.' });
      if (!t || t.over || t.room_type !== 'PVT') return reply(ack, { status: 0, message: 'Room not found.' });
      const mine = seatOf(t, user);
      if (mine && !mine.is_left) {
        socket.join(t.room);
        return reply(ack, seatReply(t, mine.position));
      }
      if (t.started || seated(t).length === t.no_of_players) return reply(ack, { status: 0, message: 'Room is full.' });
      if (tableOf(user)) return reply(ack, { status: 0, message: 'You are already playing a game.' });
      if (balance(user) < t.room_fee) return reply(ack, { status: 0, message: 'Insufficient balance.' });
      const position = seat(socket, t, user);
      reply(ack, seatReply(t, position));
    });

    // The creator starts a private table with those seated.
    socket.on('startGame', (data, ack) => {
      const t = tables[String(data.room)];
      if (!t || t.started || t.over || t.numeric_created_by !== String(socket.data.user)) return reply(ack, { status: 0, message: 'Cannot start this game.' });
      if (seated(t).length < 2) return reply(ack, { status: 0, message: 'Waiting for players.' });
      reply(ack, { status: 1, message: 'Success' });
      startGame(t);
    });

    // The current seat's own die: a move to make, or the next roll when no token can move.
    socket.on('dice_rolled', (data, ack) => {
      const t = tables[String(data.room)];
      const u = t && t.users[t.current_turn];
      const dice = Number(data.dice_value);
      if (!t || t.over || !t.started || u.numeric_id !== String(socket.data.user) || t.turn_type !== 'roll' || !(dice >= 1 && dice <= 6))
        return reply(ack, { dice: t ? t.dice : 0, status: 0, message: 'Not your turn.' });
      t.dice = dice;
      reply(ack, { dice, status: 1, message: 'Success', room: t.room, position: u.position });
      socket.to(t.room).emit('dice_rolled', { room: t.room, position: u.position, dice_value: dice });
      if (movable(u, dice).length) {
        t.turn_type = 'move';
        io.to(t.room).emit('make_move', { room: t.room, position: u.position, dices_rolled: [dice], dice, timer: setting('turn_time', 15) });
        startTurnTimer(t);
      } else {
        t.turn_type = 'wait';
        clearTimeout(t.turnTimer);
        later(1, () => !t.over && nextRoll(t, nextSeat(t, u.position)));
      }
    });

    socket.on('move_made', (data, ack) => {
      const t = tables[String(data.room)];
      const u = t && t.users[t.current_turn];
      const token = Number(data.token_index);
      const dice = Number(data.dice_value);
      if (!t || t.over || u.numeric_id !== String(socket.data.user) || t.turn_type !== 'move' || dice !== t.dice || !canMove(u, token, dice))
        return reply(ack, { status: 0, message: 'Move not allowed.' });
      const result = move(t, u, token, dice);
      if (result.killed.length) io.to(t.room).emit('token_killed', { room: t.room, dead_tokens: result.killed.map(({ user, token: k }) => ({ user, token: k })) });
      reply(ack, { status: 1, message: 'Success' });
      socket.to(t.room).emit('move_made', { room: t.room, player_index: u.position, token_index: token, dice_value: dice });
      afterMove(t, u, result, dice);
    });

    socket.on('leaveTable', (data, ack) => {
      const user = userOf(socket, data.token);
      const t = tables[String(data.room)];
      const u = t && user && seatOf(t, user);
      // The leaver is out of the room first: the others are told, and its own reply takes it home.
      socket.leave(String(data.room));
      if (u && !t.over && !u.is_left) leave(t, u);
      reply(ack, { status: 1, message: 'Left the table' });
    });

    socket.on('join_previous', (data, ack) => {
      const user = userOf(socket, data && data.token);
      const t = tableOf(user);
      if (!t) return reply(ack, { dice: 0, status: 2, message: 'No running game.' });
      socket.join(t.room);
      reply(ack, previous(t, seatOf(t, user)));
    });

    socket.on('go_in_background', (data, ack) => {
      const t = tableOf(userOf(socket));
      if (t) seatOf(t, userOf(socket)).background = true;
      reply(ack, { status: 1, message: 'Success' });
    });

    socket.on('requestTokens', (data, ack) => {
      const t = tables[String(data.room)];
      if (t) socket.emit('tokenList', { room: t.room, tokens: tokenList(t) });
      reply(ack, { status: t ? 1 : 0 });
    });

    // Emoji and chat reach the others with every field as text, as the receivers read them.
    socket.on('send_emoji', (data, ack) => {
      const sender = String(socket.data.user || '');
      socket.to(String(data.room)).emit('received_emoji', {
        room: String(data.room), position: String(data.position), emoji_index: String(data.emoji_index),
        emoji_send_to: String(data.emoji_send_to || sender),
      });
      reply(ack, { status: 1 });
    });
    socket.on('send_message', (data, ack) => {
      socket.to(String(data.room)).emit('received_message', {
        room: String(data.room), position: String(data.position), message_index: String(data.message_index),
      });
      reply(ack, { status: 1 });
    });

    socket.on('profile', (data, ack) => {
      const user = userById(data.user_id);
      if (!user || !byToken(data.token)) return reply(ack, { status: 0, message: 'User not found.' });
      reply(ack, {
        status: 1, message: 'Success', data: {
          name: user.display_name || user.name, numeric_id: user.numeric_id, main_wallet: user.main_wallet, win_wallet: user.win_wallet,
          ...ctx.profileStats(user),
        },
      });
    });

    socket.on('ping', (data, ack) => {
      reply(ack, { status: 1, pingCount: data && data.pingCount });
      socket.emit('pong', { pingCount: data && data.pingCount });
    });
    socket.on('knock_knock', (data, ack) => {
      reply(ack, { status: 1, test: data && data.test });
      socket.emit('knock_knock', { test: data && data.test });
    });
  });
};
